using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RestoreMemCfg implements IRestoreBase for writing RTE configuration and image.
    /// </summary>
    public class RestoreMemCfg : RestoreBase
    {
        protected IRteErrorService _rteErrorService;

        /// <summary>
        /// Passed to the uploader on every call from this class, ahead of the operation arguments.
        /// </summary>
        public const string DefaultArgs = " -nosleep -nowait";

        public RestoreMemCfg(IConfigurationService configService, IRebootService rebootService, IExecuteService executeService, IRteErrorService rteErrorService)
        : base(configService, rebootService, executeService)
        {
            _rteErrorService = rteErrorService;
        }

        public override string InstanceClassName => "RestoreMemCfg";

        /// <summary>
        /// Writes the RTE configuration and image. If a reboot is pending, only the
        /// memory configuration and the RTE configuration are written.
        /// </summary>
        /// <returns>True on success otherwise false</returns>
        public override bool DoRestore()
        {
            string args;
            // When a reboot is already pending, the memory configuration is written without the
            // image, because the reboot applies it. The single quotes inside the double quotes are
            // part of the config argument.
            if (!_rebootService.RebootNeeded)
            {
                args = $"{DefaultArgs} -config \"'{_configService.RteConfigFilePath}'\" \"{_configService.RteImageFilePath}\"";
            }
            else
            {
                args = $"{DefaultArgs} -memcfg \"-a\" -config \"'{_configService.RteConfigFilePath}'\"";
            }

            return CallRtosUploader( args, "RestoreMemCfg:" + args );
        }

        private bool CallRtosUploader(string args, string msg)
        {
            // Exit code handling, and any reboot request it causes, is left to the error service.
            return _rteErrorService.CheckRteRetValue(_executeService.ExecUploader(args), msg, _rebootService);
        }
    }
}
