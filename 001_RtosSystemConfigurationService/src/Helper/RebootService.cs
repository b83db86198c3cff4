/*
 * Decides what happens after restoring once a reboot has been requested. It counts chained reboots
 * and, at the configured limit, cancels the reboot and marks the run failed. Otherwise it starts
 * the reboot timer only when automatic reboot is on. The RebootNeeded flag is shared state, set by
 * the restore steps and by the error service before this method runs.
 */
namespace RtosSystemConfigurationService.Helper
{
    public partial class RebootService: IRebootService
    {
        public static IRebootService Instance => instance.Value;

        /// <summary>
        /// Set by any restore step or return-code check; HandleRebootRequest clears it only when
        /// the limit is reached.
        /// </summary>
        public bool RebootNeeded { get; set; } = false;

        public void HandleRebootRequest(IConfigurationService configurationService, bool success)
        {
            var noChainedRebootsPossible = false;
            if (RebootNeeded)
            {
                // Example: MaxChainedReboots 2 with _retryCount already 2 → the reboot is
                // cancelled, success becomes false, and the counter rises to 3.
                if (_retryCount >= configurationService.MaxChainedReboots)
                {
                    LogService.Info($"Too many chained reboots {_retryCount} requested, max={configurationService.MaxChainedReboots} allowed");
                    noChainedRebootsPossible = true;
                    RebootNeeded = false;
                    success = false;
                }
                // The counter rises whenever a reboot was needed, even when the limit cancelled
                // it.
                _retryCount++;
            }
            if (RebootNeeded)
            {
                LogService.Info($"Reboot needed - Automatic reboot {configurationService.AutomaticReboot}");
                if (configurationService.AutomaticReboot)
                {
                    LogService.Info("Initiate reboot because at least one restore function requested a reboot");
                    PrepareOutcome(configurationService, success);
                    InitRebootTimeoutAndTimer();
                }
                else
                {
                    // With automatic reboot off, PrepareOutcome is not called and RebootNeeded
                    // stays true.
                    LogService.Info("Do NOT reboot (due to configured service settings)");
                }
            }
            else
            {
                if (noChainedRebootsPossible)
                {
                    LogService.Info($"No chained reboots possible: assumed reboot completed, success={success}");
                }
                else
                {
                    LogService.Info($"Reboot completed successfully, success={success}, no reboot requested");
                }
                PrepareOutcome(configurationService, success);
            }
        }

        /// <summary>
        /// Only logs the outcome and the current chained reboot count.
        /// </summary>
        private void PrepareOutcome(IConfigurationService configurationService, bool success)
        {
            LogService.Info($"PrepareOutcome {(success ? "successful" : "failed")}, required reboots {_retryCount}");
        }
    }
}
