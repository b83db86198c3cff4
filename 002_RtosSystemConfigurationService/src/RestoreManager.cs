/*
 * Runs one full check and restore pass and then decides whether to reboot. The singleton passes
 * the shared configuration, execute, reboot and error service instances to four restore steps.
 * These steps are created once, in a fixed order: RTOS devices, registry entries, BCD settings,
 * memory configuration. DoCheckAndRestore runs the environment check first and then every step,
 * even after a failure, and returns false if anything failed. HandleRebootIfRequired passes that
 * result and the configuration to the reboot service, which also holds any RebootNeeded flag the
 * steps set.
 */
using RtosSystemConfigurationService.Helper;
using RtosSystemConfigurationService.Restore;
using RtosSystemConfigurationService.SystemCheck;

namespace RtosSystemConfigurationService
{
    /// <summary>
    /// RestorManager class implements IRestoreManager singleton interface
    /// </summary>
    public class RestoreManager : IRestoreManager
    {
        public static IRestoreManager Instance { get; } = new RestoreManager();

        // services
        private IRebootService RebootServiceInstance { get; }
        private IConfigurationService ConfigurationServiceInstance { get; }
        private IExecuteService ExecuteServiceInstance { get; }
        private IRteErrorService RteErrorServiceInstance { get; }

        // RestoreEntries
        private readonly RestoreEntries _restoreEntries = new();

        /// <summary>
        /// (private) constructor
        /// </summary>
        private RestoreManager()
        {
            RebootServiceInstance = RebootService.Instance;
            ConfigurationServiceInstance = ConfigurationService.Instance;
            ExecuteServiceInstance = ExecuteService.Instance;
            RteErrorServiceInstance = RteErrorService.Instance;
            
            // Init must come after the assignments above, because each step captures these service
            // instances in its constructor.
            Init();
        }

        public bool DoCheckAndRestore()
        {
            var success = true;

            LoggingService.Log("===========================================================");
            LoggingService.Log("=================== RtE System Check ======================");
            LoggingService.Log("===========================================================");

            var systemEnvironment = new SystemCheckEnvironment();
            // A failed environment check is only recorded; the restore steps still run.
            var stepSucceeded = systemEnvironment.DoCheck();

            if (!stepSucceeded)
            {
                success = stepSucceeded;
                LoggingService.Log("[FAILED] ++++ Module SystemCheckEnvironment! ++++");
            }

            LoggingService.Log("-----------------------------------------------------------\n");

            // The steps run in the order Init added them.
            foreach (var restoreBase in _restoreEntries)
            {
                stepSucceeded = restoreBase.DoRestore();
                if (!stepSucceeded)
                {
                    success = stepSucceeded;
                    LoggingService.Log($"[FAILED] ++++ Module {restoreBase.InstanceClassName}! ++++");
                }

                LoggingService.Log("-----------------------------------------------------------\n");
            }

            return success;
        }

        public void HandleRebootIfRequired(bool success)
        {
            // The reboot service holds the RebootNeeded flag set during the pass, and it gets the
            // configuration here.
            RebootServiceInstance.HandleRebootRequest(ConfigurationServiceInstance, success);
        }

        private void Init()
        {
            var restoreRtosDevices = new RestoreRtosDevices(ConfigurationServiceInstance, RebootServiceInstance, ExecuteServiceInstance, RteErrorServiceInstance);
            _restoreEntries.Add(restoreRtosDevices);

            var restoreRegEntries = new RestoreRegEntries(ConfigurationServiceInstance, RebootServiceInstance, ExecuteServiceInstance);
            _restoreEntries.Add(restoreRegEntries);

            var restoreBcdSettings = new RestoreBcdSettings(ConfigurationServiceInstance, RebootServiceInstance, ExecuteServiceInstance);
            _restoreEntries.Add(restoreBcdSettings);

            // This step is added after the registry and BCD steps because it reads RebootNeeded,
            // which they can set, to choose between a full upload and the -memcfg variant.
            var restoreMemCfg = new RestoreMemCfg(ConfigurationServiceInstance, RebootServiceInstance, ExecuteServiceInstance, RteErrorServiceInstance);
            _restoreEntries.Add(restoreMemCfg);
        }
    }
}
