namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Represents the logging detail levels.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Minimal is the zero value, so an unset field defaults to it.
        /// </summary>
        Minimal = 0,
        Extended = 1
    }
}
