/*
 * Parameter text read for a known RTOS device.
 */
namespace RtosSystemConfigurationService.Restore
{
    internal interface IDeviceParameterEntry
    {
        string Parameter { get; set; }
    }
}
