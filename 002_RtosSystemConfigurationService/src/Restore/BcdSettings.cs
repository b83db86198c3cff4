using System.Collections.Generic;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// BcdSettings is a List of IBcdSetting entries
    /// </summary>
    class BcdSettings : List<IBcdSetting>
    {
    }
}
