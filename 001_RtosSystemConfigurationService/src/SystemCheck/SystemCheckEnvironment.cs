/*
 * Runs the uploader once with arguments from GetArgs and checks its return code. A reboot request
 * from the uploader reaches the shared reboot service, which then acts on the result. The reboot
 * flag lives in a singleton shared with the restore steps, so this check reads and writes the same
 * flag they do.
 */
using System.IO;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.SystemCheck
{
    internal partial class SystemCheckEnvironment
    {
        /// <summary>
        /// Root directory that the uploader path below is built from.
        /// </summary>
        public readonly string _rteRoot;

        public string RtosUploadExe => Path.Combine(_rteRoot, "RtosUpload.exe");

        public bool DoCheck()
        {
            var args = GetArgs();

            RebootService.Instance.RebootNeeded = false;
            if (RebootService.Instance.RebootNeeded)
            {
                LogService.Info("Reboot needed and is done accordingly");
                RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, false);
                return false;
            }
            else
            {
                // ExecUploader puts " -nosleep -nowait" in front of these arguments before it runs
                // the tool.
                var ret = ExecuteService.Instance.ExecUploader(args);
                // Returns true only for code 0; the reboot-request code also sets RebootNeeded on
                // the shared reboot service, which the next call then reads.
                var success = RteErrorService.Instance.CheckRteRetValue(ret, "Upload RtosConfiguration", RebootService.Instance);
                RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, success);
            }
            // DoCheck returns false on both paths, whatever the uploader reports.
            return false;
        }
    }
}
