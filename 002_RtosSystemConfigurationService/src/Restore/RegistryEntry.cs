namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RegistryEntry holds parameters of RegEntries to set
    /// </summary>
    class RegistryEntry : IRegistryEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Holds an int when AsDWORD is true, otherwise a string. This decides which registry value
        /// type SetValue writes.
        /// </summary>
        public object Data { get; set; }
    }
}
