namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Executes the OS and RTE related tools.
    /// </summary>
    public interface IExecuteService
    {
        /// <summary>
        /// Returns the raw tool result code, to be judged by IRteErrorService.
        /// </summary>
        int ExecUploader(string args);

        int ExecShutdownExe(string args);

        ExecResult ExecBcdEdit(string store, string property, string value);

        /// <summary>
        /// Returns the enumeration output as text for the caller to parse.
        /// </summary>
        string ExecBcdEditEnum(string store);
    }
}
