/*
 * Declares a device entry that carries a single string parameter.
 */
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    // ReSharper disable once UnusedType.Global
    internal interface IDeviceParameterEntry
    {
        string Parameter { get; set; }
    }
}
