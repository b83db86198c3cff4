/*
 * Runs the external tools through CliWrap: the RTE uploader, shutdown.exe and bcdedit. The
 * uploader and bcdedit paths come from the shared configuration. The bcdedit calls block on their
 * async commands. Set results are turned into an ExecResult, and the enum call returns the tool's
 * standard output text.
 */
using System;
using System.Threading.Tasks;
using CliWrap;
using CliWrap.Buffered;

namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Result of a bcdedit set call: Ok, Failed, or RebootReq when the setting takes effect only
    /// after a reboot.
    /// </summary>
    public enum ExecResult
    {
        Ok = 0,
        Failed = 1,
        RebootReq = 2
    };

    public partial class ExecuteService : IExecuteService
    {
        public const string DefaultUploaderArgs = " -nosleep -nowait";
        public static IExecuteService Instance => instance.Value;

        public int ExecUploader(string args)
        {
            // For example, args "" gives " -nosleep -nowait", and args " -x" gives " -nosleep
            // -nowait -x".
            var finalArgs = DefaultUploaderArgs + args;
            var cliWrap = Cli
                .Wrap(ConfigurationService.Instance.RtosUploadExe)
                .WithArguments(finalArgs);
            return ConvertCliWrapResult(cliWrap);
        }

        public int ExecShutdownExe(string args)
        {
            var cliWrap = Cli
                .Wrap("shutdown.exe")
                .WithArguments(args);
            return ConvertCliWrapResult(cliWrap);
        }

        public ExecResult ExecBcdEdit(string store, string property, string value)
        {
            async Task<BufferedCommandResult> CallBcdEdit(string args)
            {
                var cliWrap = Cli
                    .Wrap(ConfigurationService.Instance.BcdEditExe)
                    .WithArguments(args);
                return await ExecCliCommandResult(cliWrap);
            };
            // A null store leaves out /store. For example, store "S", property "P", value "V"
            // gives " /store S /set P V", while a null store gives "  /set P V".
            var storeArg = (store == null) ? "" : $"/store {store}";
            var args = $" {storeArg} /set {property} {value}";
            // .Result blocks until bcdedit finishes, and it rethrows any failure wrapped in an
            // AggregateException.
            var cliResult = CallBcdEdit(args).Result;
            return ExtractExecResult(cliResult);
        }

        public string ExecBcdEditEnum(string store)
        {
            async Task<BufferedCommandResult> CallBcdEdit(string args)
            {
                var cliWrap = Cli.Wrap(ConfigurationService.Instance.BcdEditExe).WithArguments(args);
                return await ExecCliCommandResult(cliWrap);
            };
            // Unlike the set call, the store argument is always passed here, so a null store gives
            // "/store " with nothing after it.
            var storeArg = $"/store {store}";
            var args = $" {storeArg} /enum";
            var cliResult = CallBcdEdit(args).Result;
            return cliResult.StandardOutput;
        }
    }
}
