/*
 * Shared reboot flag plus the method that acts on it after restoring.
 */
namespace RtosSystemConfigurationService.Helper
{
    public interface IRebootService
    {
        bool RebootNeeded { get; set; }
        void HandleRebootRequest(IConfigurationService configurationService, bool success);
    }
}
