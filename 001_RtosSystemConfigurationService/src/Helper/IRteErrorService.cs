/*
 * Contract for turning RTE return codes into success flags and reboot requests.
 */
namespace RtosSystemConfigurationService.Helper
{
    public interface IRteErrorService
    {
        bool CheckRteRetValue(int retValue, string msg, IRebootService rebootService);
        bool IsRteSuccess(int retValue);
    }
}
