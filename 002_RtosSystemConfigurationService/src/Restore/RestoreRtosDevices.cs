/*
 * Reapplies the RTOS device parameters listed in the devices XML file by calling the uploader.
 * When at least one RtosDevice entry is loaded, it first stops any running RTOS with the -x call,
 * whose result is ignored. It then passes each entry's Parameter as a quoted -device argument.
 * Each device's exit code is judged by the RTE error service, which also receives the shared
 * reboot service. All devices are tried, and the result is false if any check failed.
 */
using RtosSystemConfigurationService.Helper;
using System;
using System.Linq;
using System.Xml.Linq;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RestoreRtosDevices implements IRestoreBase for RTOS devices settings
    /// </summary>
    public class RestoreRtosDevices : RestoreBase
    {
        protected IRteErrorService _rteErrorService;

        private readonly DeviceParameterEntries _deviceParameterEntries = new();

        public RestoreRtosDevices(IConfigurationService configService, IRebootService rebootService, IExecuteService executeService, IRteErrorService rteErrorService)
        : base(configService, rebootService, executeService)
        {
            _rteErrorService = rteErrorService;
        }

        public override string InstanceClassName => "RestoreRtosDevices";

        public override bool DoRestore()
        {
            var success = true;

            if (!LoadFile(_configService.RtosDevicesFilename))
            {
                LoggingService.Log(
                    "[FAILED] RestoreRtosDevices - LoadFile failed!");
            }

            if (!_deviceParameterEntries.Any())
                return true;

            // The stop comes before the device calls, and its outcome never affects the result.
            StopRunningRtos();

            foreach (var deviceParameterEntry in _deviceParameterEntries)
            {
                success &= RestoreDevice(deviceParameterEntry);
            }

            return success;
        }

        protected override bool ProcessEntries(XDocument xDoc)
        {
            foreach (XElement element in xDoc.Descendants("RtosDevice"))
            {
                _deviceParameterEntries.Add(new DeviceParameterEntry
                {
                    Parameter = element.Attribute("Parameter")!.Value,
                });
            }

            return true;
        }

        private bool RestoreDevice(IDeviceParameterEntry device)
        {
            // For Parameter P the arguments become: -nosleep -nowait -device "P".
            return CallRtosUploader(" -nosleep -nowait -device \"" + device.Parameter + "\"", false);
        }

        private bool CallRtosUploader(string args, bool ignoreError = false)
        {
            // handling return values
            var logMsg = $"RestoreDevice action! Arguments:{args}";

            var retVal = _executeService.ExecUploader(args);
            if (ignoreError)
            {
                LoggingService.Log("[SUCCESS] " + logMsg);
            }

            // With ignoreError set, the exit code is neither checked nor passed on, and success is
            // always reported.
            return ignoreError || _rteErrorService.CheckRteRetValue(retVal, logMsg, _rebootService);
        }

        private void StopRunningRtos()
        {
            CallRtosUploader( " -nosleep -nowait -x", true);
        }
    }
}
