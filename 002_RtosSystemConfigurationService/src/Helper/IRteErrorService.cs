namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Contains the RTE Return values management logic.
    /// </summary>
    public interface IRteErrorService
    {
        /// <summary>
        /// msg is used only as text in the log lines.
        /// </summary>
        bool CheckRteRetValue(int retValue, string msg, IRebootService rebootService);

        bool IsRteSuccess(int retValue);
    }
}
