/*
 * Holds a process-wide log level setting, which is Minimal until something sets it.
 */
namespace RtosSystemConfigurationService.Helper
{
    public enum LogLevel
    {
        Minimal,
        Extended
    }
    static class LoggingService
    {
        public static LogLevel LogLevel { get; set; } = LogLevel.Minimal;

    }
}
