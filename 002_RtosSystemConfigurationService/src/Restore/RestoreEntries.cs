using System.Collections.Generic;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RestoreEntries is a List of IRestoreBase entries
    /// </summary>
    class RestoreEntries : List<IRestoreBase>
    {
    }
}
