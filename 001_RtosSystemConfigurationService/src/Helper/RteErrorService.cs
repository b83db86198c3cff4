/*
 * Turns an RTE return code into a success flag. Code 0 is the only success. The reboot-request
 * code sets RebootNeeded on the given reboot service and counts as a failure. Every other code is
 * logged as an error.
 */
namespace RtosSystemConfigurationService.Helper
{
    public partial class RteErrorService: IRteErrorService
    {
        public static IRteErrorService Instance => instance.Value;

        public bool CheckRteRetValue(int retValue, string msg, IRebootService rebootService)
        {
            // true means no error
            // RTEERR
            bool success;
            if (IsRteSuccess(retValue))
            {
                // RTEOK - the only true
                LogService.Info(msg + " = \"" + GetResultTextSuccessful(retValue) + "\" - No Error");
                success = true;
            }
            else
            if (retValue == RteErrRebootReq)
            {
                LogService.Info(msg + " = \"" + GetResultText(retValue, "Operation possibly successfully done?") + "\" but reboot requested, which is not supported here");
                rebootService.RebootNeeded = true;
                success = false;
            }
            else
            {
                LogService.Info(msg + " = \"" + GetResultText(retValue) + "\" - Error");
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Only 0 counts as success, whatever other value comes back.
        /// </summary>
        public bool IsRteSuccess(int retValue)
        {
            return retValue == 0;
        }
    }
}
