/*
 * Contract for running the uploader, shutdown.exe and bcdedit, and returning their results.
 */
namespace RtosSystemConfigurationService.Helper
{
    public interface IExecuteService
    {
        int ExecUploader(string args);
        int ExecShutdownExe(string args);

        ExecResult ExecBcdEdit(string store, string property, string value);
        string ExecBcdEditEnum(string store);
    }
}
