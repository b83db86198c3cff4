using System.Collections.Generic;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// DeviceParameterEntries is a List of IDeviceParameterEntry entries
    /// </summary>
    class DeviceParameterEntries : List<IDeviceParameterEntry>
    {
    }
}
