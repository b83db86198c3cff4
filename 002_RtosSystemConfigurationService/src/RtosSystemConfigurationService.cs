/*
 * Topshelf service whose Start runs one check and restore pass synchronously and then lets the
 * manager handle a reboot. Start returns true whatever the outcome, and Stop only logs.
 */
using RtosSystemConfigurationService.Helper;
using Topshelf;

namespace RtosSystemConfigurationService
{
    public class RtosSystemConfigurationService : ServiceControl
    {
        public bool Start(HostControl hostControl)
        {
            LoggingService.LogExtended("Starting RtosSystemConfigurationService...\n");

            var restoreManager = RestoreManager.Instance;
            var success = restoreManager.DoCheckAndRestore();
            restoreManager.HandleRebootIfRequired(success);
            return true;
        }

        public bool Stop(HostControl hostControl)
        {
            LoggingService.LogExtended("Stopping RtosSystemConfigurationService...\n");
            return true;
        }
    }
}
