/*
 * Before any restore, verifies that RTE_ROOT is set and that the uploader and the driver installer
 * file exist beneath it. The checks run in that order, and the first one that fails is logged and
 * ends the check with false.
 */
using System;
using System.IO;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.SystemCheck
{
    internal class SystemCheckEnvironment
    {
        public readonly string _rteRoot = Environment.GetEnvironmentVariable("RTE_ROOT");
        /// <summary>
        /// This uses the same fallback as ConfigurationService.RtosUploadExe, but DoCheck already
        /// returns false when RTE_ROOT is unset.
        /// </summary>
        public string RtosUploadExe => Path.Combine(_rteRoot??".\\", "RtosUpload.exe");

        private bool CheckRteRoot()
        {
            return _rteRoot != null;
        }

        private bool CheckRtosUploadExe()
        {
            return File.Exists(RtosUploadExe);
        }

        private bool CheckDriversDir()
        {
            // Reached only after CheckRteRoot succeeds, so _rteRoot is not null here; Path.Combine
            // would throw on null.
            return File.Exists(Path.Combine(_rteRoot, @"Drivers\RTOS_Installer.inf"));
        }

        public bool DoCheck()
        {
            if (!CheckRteRoot())
            {
                LoggingService.Log("[FAILED] SystemCheckEnvironment: RTE_ROOT not found!");
                return false;
            }

            if (!CheckRtosUploadExe())
            {
                LoggingService.Log("[FAILED] SystemCheckEnvironment: RtosUpload.exe not found!");
                return false;
            }

            if (!CheckDriversDir())
            {
                LoggingService.Log("[FAILED] SystemCheckEnvironment: Drivers\\RTOS_Installer.inf not found!");
                return false;
            }

            LoggingService.Log("[SUCCESS] SystemCheckEnvironment");
            return true;

        }
    }
}
