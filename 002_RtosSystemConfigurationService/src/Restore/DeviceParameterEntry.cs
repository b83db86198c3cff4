namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// DeviceParameterEntry holds parameters to configure RTOS devices
    /// </summary>
    class DeviceParameterEntry : IDeviceParameterEntry
    {
        /// <summary>
        /// Passed in quotes after -device to the uploader, as is.
        /// </summary>
        public string Parameter { get; set; }
    }
}
