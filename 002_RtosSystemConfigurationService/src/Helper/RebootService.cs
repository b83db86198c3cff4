/*
 * Decides, once restore work is done, whether to restart the machine, and keeps a counter file so
 * automatic restarts stop after a configured limit. Callers set RebootNeeded first, then call
 * HandleRebootRequest. A run that needs no reboot deletes the counter, ending the chain.
 */
using System;
using System.IO;

namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Singleton class containing logic for automatic reboot.
    /// </summary>
    public class RebootService : IRebootService
    {

        /// <summary>
        /// The relative path resolves against the process's current working directory. The file's
        /// first line holds the number of automatic reboots in the current chain.
        /// </summary>
        private const string RebootCounterFileName = @".\RebootCounterFile.tmp";

        private const string ShutdownExeParams = "-r -t 0 -d p:4:1 -c \"Restore the RtosSystem through service!\"";

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IRebootService Instance { get; } = new RebootService();


        // A private Constructor prevents any other class from instancing.
        private RebootService()
        {
        }


        /// <summary>
        /// If this is set to true, the system requires a reboot.
        /// </summary>
        public bool RebootNeeded { get; set; }


        /// <summary>
        /// Handles the automatic- or manual reboot.
        /// </summary>
        /// <param name="configurationService"></param>
        /// <param name="success"></param>
        public void HandleRebootRequest(IConfigurationService configurationService, bool success)
        {
            LoggingService.Log("===========================================================");

            if (RebootNeeded)
            {
                // When automatic reboot is off, the counter file is neither read nor changed.
                if (configurationService.AutomaticReboot)
                {
                    LoggingService.Log("==================== AUTOMATIC Reboot =====================");
                    LoggingService.Log("===========================================================");

                    // This call increments the persisted counter even when it refuses the reboot.
                    if (AutomaticRebootAllowed(configurationService.MaxChainedReboots))
                    {
                        ExecuteService.Instance.ExecShutdownExe(ShutdownExeParams);
                    }
                    else
                    {
                        LoggingService.Log("================ SKIPPED!! MAX CNT REACHED! ===============");
                        LoggingService.Log("===========================================================");
                    }
                }
                else
                {
                    LoggingService.Log("============== AUTOMATIC Reboot deactivated! ==============");
                    LoggingService.Log("===========================================================");
                    LoggingService.Log("================= MANUAL Reboot required! =================");
                }
            }
            else
            {
                LoggingService.Log(success
                    ? "====================== RtE System OK ======================"
                    : "==================== RtE System NOT OK ====================");

                // Deleting the counter means the next required reboot counts from 1 again.
                ClearRebootCounterFile();
            }

            LoggingService.Log("===========================================================");
        }

        private static void ClearRebootCounterFile()
        {
            try
            {
                if (File.Exists(RebootCounterFileName))
                {
                    File.Delete(RebootCounterFileName);
                }
            }
            catch (Exception e)
            {
                // Delete failures are only logged, so the old count carries into the next chain.
                LoggingService.Log($"[FAILED] ClearRebootCounterFile '{RebootCounterFileName}' failed with exception:\n{e}");
            }
        }

        /// <summary>
        /// Overwrites the file with the count on one line. An exception while writing propagates to
        /// the caller instead of returning false.
        /// </summary>
        private static bool WriteRebootCounterFile(int currentRebootCount)
        {
            using (var outputFile = new StreamWriter(RebootCounterFileName, false))
            {
                outputFile.WriteLine($"{currentRebootCount}");
            }

            return true;
        }

        /// <summary>
        /// Checks the count of the reboot chain.
        /// </summary>
        /// <returns>true, if the system can reboot (max cnt not reached,yet).</returns>
        private static bool AutomaticRebootAllowed(int maxChainedReboots)
        {
            // A missing file means this is the first reboot of a chain. It is recorded as 1 and
            // allowed.
            if (!File.Exists(RebootCounterFileName))
            {
                return WriteRebootCounterFile(1);
            }

            var currentRebootCount = 0;
            using (var inputFile = new StreamReader(RebootCounterFileName))
            {
                var cntString = inputFile.ReadLine();

                // An empty first line refuses the reboot and leaves the file unchanged.
                if (string.IsNullOrEmpty(cntString))
                {
                    return false;
                }

                // Non-numeric content makes int.Parse throw out of this method.
                currentRebootCount = int.Parse(cntString);
            }

            if (!WriteRebootCounterFile(++currentRebootCount))
            {
                return false;
            }

            // Example with MaxChainedReboots 3: a file holding 3 becomes 4 and the reboot is
            // refused, so only counts 1 to 3 restart.
            return currentRebootCount <= maxChainedReboots;
        }
    }
}
