/*
 * Contract for running all restore steps and then handling any reboot.
 */
namespace RtosSystemConfigurationService
{
    public interface IRestoreManager
    {
        bool DoCheckAndRestore();

        void HandleRebootIfRequired(bool success);
    }
}
