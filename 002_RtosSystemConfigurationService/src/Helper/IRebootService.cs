namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Contains the logic for automatic reboot.
    /// </summary>
    public interface IRebootService
    {
        /// <summary>
        /// Read and written by IRteErrorService during a run and consumed by HandleRebootRequest at
        /// the end.
        /// </summary>
        bool RebootNeeded { get; set; }

        void HandleRebootRequest(IConfigurationService configurationService, bool success);
    }
}
