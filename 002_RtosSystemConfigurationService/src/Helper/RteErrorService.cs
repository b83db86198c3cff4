namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Singleton containing the RTE Return values management logic.
    /// </summary>
    public class RteErrorService : IRteErrorService
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IRteErrorService Instance { get; } = new RteErrorService();


        // A private Constructor prevents any other class from instancing.
        private RteErrorService()
        {
        }


        /// <summary>
        /// Returns false when the code is a hard error. The reboot-pending codes count as
        /// acceptable only once RebootNeeded is already set, so call order matters: a 0x1082 result
        /// earlier in the run turns them into success.
        /// </summary>
        public bool CheckRteRetValue(int retValue, string msg, IRebootService rebootService)
        {
            // The failure line is suppressed while a reboot is pending, because the conditions are
            // expected to clear after it.
            if (!IsRteSuccess(retValue) && !rebootService.RebootNeeded)
            {
                LoggingService.Log($"[FAILED] {msg}");
            }

            // Only the low 16 bits select the case. For example, 0x20001082 is handled as 0x1082.
            switch (retValue & 0xFFFF)
            {
                case 0:
                    LoggingService.Log($"[SUCCESS] {msg}");
                    break;
                case 0x00000104:    /* = 260 */
                    // RtProgram.exe: [ERROR] HiberbootEnabled set but not detected/corrected .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] HiberbootEnabled set but not detected/corrected.");
                        return false;
                    }
                    break;
                case 0x00000105:
                    // RtProgram.exe: [ERROR] BadMemoryAccess allowed but not detected/corrected .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] BadMemoryAccess allowed but not detected/corrected.");
                        return false;
                    }
                    break;
                case 0x00000106:
                    // RtProgram.exe: [ERROR] HypervisorLaunchTypeAuto set but not detected/corrected .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] HypervisorLaunchTypeAuto set but not detected/corrected.");
                        return false;
                    }
                    break;
                case 0x00000107:
                    // RtProgram.exe: [ERROR] EnableVirtualizationBasedSecurity set but not detected/corrected .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] EnableVirtualizationBasedSecurity set but not detected/corrected.");
                        return false;
                    }
                    break;
                // This is the only code that sets RebootNeeded. Later results in the same run are
                // then judged with the reboot pending.
                case 0x1082:   /* = 4226 */
                    // RtProgram.exe: [REBOOT] Required to update memory and / or device configuration .
                    // RtProgram.exe: Please reboot!
                    LoggingService.Log("[REBOOT] Required to update memory and / or device configuration");
                    rebootService.RebootNeeded = true;
                    return true;
                case 0x00003A54:
                    // RtProgram.exe: [ERROR] 0x3A54 .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] LocalApic is in use by host but not detected/corrected.");
                        return false;
                    }
                    break;
                case 0x00003A55:
                    // RtProgram.exe: [ERROR] 0x3A55 .
                    // RtProgram.exe: Please reboot!
                    if (!rebootService.RebootNeeded)
                    {
                        LoggingService.Log("[ERROR] LocalApic is running in unsupported x2APIC mode but not detected/corrected.");
                        return false;
                    }
                    break;
                default:
                    // The full 32-bit value is printed, not the masked one, so the log shows any
                    // upper flag bits.
                    LoggingService.Log($"[ERROR] 0x{retValue:X}");
                    return false;
            }

            return true;
        }

        public bool IsRteSuccess(int retValue)
        {
            // Upper 16 bits are ignored. 0x10000 counts as success.
            return (retValue & 0xFFFF) == 0;
        }
    }
}
