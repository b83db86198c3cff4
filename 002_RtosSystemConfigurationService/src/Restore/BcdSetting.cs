using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// BcdSetting holds parameters of BcdEdit configurations
    /// </summary>
    class BcdSetting : IBcdSetting
    {
        public string Store { get; set; }
        public string Property { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// When true, a property missing from the bcdedit output is treated as needing a restore.
        /// </summary>
        public bool MustExist { get; set; }
    }
}
