/*
 * Starts the memory configuration through the uploader and checks its return code. On success it
 * blocks for 30 seconds while the RTE boots into the configured state. A reboot request from the
 * uploader sets the shared reboot flag and makes the step fail.
 */
using System;
using System.Threading;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    public class RestoreMemCfg: RestoreBase
    {
        /// <summary>
        /// ExecUploader adds the same default text in front, so the final argument string is "
        /// -nosleep -nowait -nosleep -nowait".
        /// </summary>
        public const string DefaultArgs = " -nosleep -nowait";
        protected IRteErrorService _rteErrorService = RteErrorService.Instance;

        public override // mandatory
            string InstanceClassName => GetType().Name;

        public override bool DoRestore()
        {
            // fire and forget
            LogService.Info("Init Memory Configuration");

            var args = DefaultArgs;
            var ret = _executeService.ExecUploader(args);
            var success = _rteErrorService.CheckRteRetValue(ret, "Restore Mem Cfg", _rebootService);
            if(success)
            {
                LogService.Info("Memory Configuration started. RTE will boot into configured state. Awaiting that...");
                // 30000 ms = 30 s; this blocks the calling thread, and on failure there is no
                // wait.
                Thread.Sleep(30000);
            }

            return success;
        }
    }
}
