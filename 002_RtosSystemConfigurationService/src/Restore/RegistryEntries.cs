using System.Collections.Generic;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// \brief RegistryEntries is a List of IRegistryEntry entries
    /// </summary>
    class RegistryEntries : List<IRegistryEntry>
    {
    }
}
