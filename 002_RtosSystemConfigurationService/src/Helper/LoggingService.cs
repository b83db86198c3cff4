/*
 * Appends timestamped lines to a log file that is resolved against the current directory, creating
 * the file's directory on the first call. LogExtended writes only when LogLevel is Extended.
 */
using System;
using System.IO;

namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// LoggingService implments a simple logging framework
    /// </summary>
    internal static class LoggingService
    {

        private const string _logFileLocation = ".\\RtosSystemConfigurationServiceLog.txt";
        private static bool _initalized;

        public static LogLevel LogLevel { get; set; }

        internal static void Log(string logMsg)
        {
            if (!_initalized)
            {
                // The directory is created only on the first call in the process.
                Directory.CreateDirectory(Path.GetDirectoryName(_logFileLocation)!);
                _initalized = true;
            }

            File.AppendAllText(_logFileLocation, $"{DateTime.Now} : {logMsg}{Environment.NewLine}");
        }

        internal static void LogExtended(string logMsg)
        {
            if (LogLevel != LogLevel.Extended)
                return;

            Log(logMsg);
        }
    }
}
