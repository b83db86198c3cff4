/*
 * Runs a check-and-restore pass, then acts on any reboot its result requires.
 */
namespace RtosSystemConfigurationService
{
    public interface IRestoreManager
    {
        bool DoCheckAndRestore();

        void HandleRebootIfRequired(bool success);
    }
}
