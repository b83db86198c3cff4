/*
 * Runs the external tools that the restore steps rely on: the RTOS uploader, shutdown.exe and
 * BcdEdit. Each call goes through CliWrap and blocks until the tool finishes. Each method starts
 * the command on the thread pool with Task.Run and then reads Task.Result, so callers stay
 * synchronous. Validation is turned off, so a nonzero exit code comes back as a value instead of
 * an exception. The uploader and BcdEdit output is buffered, which lets failures, and every
 * uploader call at extended log level, be written to the log through LogOutput.
 */
using System;
using System.Threading.Tasks;
using CliWrap;
using CliWrap.Buffered;
// ReSharper disable AsyncApostle.AsyncWait

namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Implementation of IExecuteService
    /// </summary>
    public class ExecuteService : IExecuteService
    {
        public static IExecuteService Instance { get; } = new ExecuteService();

        public const string DefaultUploaderArgs = " -nosleep -nowait";

        private ExecuteService()
        {
        }

        /// <summary>
        /// Returns the raw exit code; judging it is left to callers, which pass it to the RTE error
        /// service.
        /// </summary>
        public int ExecUploader(string args)
        {
            // forward the request to system_shell 
            var cmd = Task.Run(async () =>
            {
                return await Cli.Wrap(ConfigurationService.Instance.RtosUploadExe)
                    .WithArguments(args)
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteBufferedAsync();
            });

            if (LoggingService.LogLevel == LogLevel.Extended)
            {
                // Reading cmd.Result blocks until the process exits, and an exception from
                // starting the process surfaces here wrapped in an AggregateException.
                LogOutput("[INFO] ExecUploader", args, cmd.Result.StandardOutput, cmd.Result.StandardError);
            }

            return cmd.Result.ExitCode;
        }
      

        public int ExecShutdownExe(string args)
        {
            // forward the request to system_shell 
            var cmd = Task.Run(async () =>
            {
                // Unlike the other calls this one is not buffered, so only the exit code is
                // available and nothing is logged.
                return await Cli.Wrap("shutdown.exe")
                    .WithArguments(args)
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteAsync();
            });
            return cmd.Result.ExitCode;
        }

        public ExecResult ExecBcdEdit(string store, string property, string value)
        {
            // Sample: bcdedit /set {current} hypervisorcpucount 2
            var args = $"/set {{{store}}} {property} {value}";

            // forward the request to system_shell 
            var cmd = Task.Run(async () =>
            {
                // The arguments go in as an array so CliWrap quotes each one; the args string
                // above exists only for the log. For store "current", property
                // "hypervisorcpucount" and value "2", the command is bcdedit /set {current}
                // hypervisorcpucount 2.
                return await Cli.Wrap(ConfigurationService.Instance.BcdEditExe)
                    .WithArguments(new[] { "/set", $"{{{store}}}", property, value })
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteBufferedAsync();
            });

            if (cmd.Result.ExitCode != 0)
            {
                LogOutput("[FAILED] ExecBcdEdit: /set!", args, cmd.Result.StandardOutput, cmd.Result.StandardError);
                return ExecResult.Failed;
            }

            // A zero exit code is always reported as RebootReq, never Ok, so callers treat every
            // successful /set as needing a restart.
            return ExecResult.RebootReq;
        }

        /// <summary>
        /// Excutes BcdEdit with /enum parameters to retrieve store informations about windows
        /// boot parameters stored in non volatile memory
        /// </summary>
        /// <param name="store">Type: 'Current'</param>
        /// <returns>result of BcdEdit execution, null on error</returns>
        public string ExecBcdEditEnum(string store)
        {
            // This string is built only for the failure log; the command itself takes the array
            // below.
            var args = $"/enum {{{store}}}";

            // forward the request to system_shell 
            var cmd = Task.Run(async () =>
            {
                return await Cli.Wrap(ConfigurationService.Instance.BcdEditExe)
                    .WithArguments(new[] { "/enum", $"{{{store}}}" })
                    .WithValidation(CommandResultValidation.None)
                    .ExecuteBufferedAsync();
            });

            if (cmd.Result.ExitCode != 0)
            {
                LogOutput("[FAILED] ExecBcdEdit: /enum!", args, cmd.Result.StandardOutput, cmd.Result.StandardError);
                // Null means failure. RestoreBcdSettings treats null or empty output as no restore
                // needed for that setting.
                return null;
            }

            return cmd.Result.StandardOutput;
        }
        

        private static void LogOutput(string header, string args, string stdout, string errout)
        {
            LoggingService.Log(header);
            LoggingService.Log("[ARGS]" + args);
            LoggingService.Log("[STDOUT]: " + stdout);
            LoggingService.Log("[ERROUT]: " + errout);
        }
    }
}
