using System.IO;
using RtosSystemConfigurationService.Helper;
using Xunit;

namespace RtosSystemConfigurationService.Tests
{
    public class SettingsTests : ServiceTest
    {
        [Fact]
        public void ShippedSettingsFileIsLoaded()
        {
            // The shipped value keeps its backslash exactly as written in the settings file.
            Assert.Equal(@"Workspace\RteConfig.cfg", ConfigurationService.Instance.RteConfigFilePath);
            Assert.Equal(2, LoadSettings(("CpuCountWin", "2")).CpuCountWin);
            // Loading also succeeds from an empty temporary folder, so the relative settings file
            // name is not resolved against the current directory.
            FromOtherFolder(() => Assert.Equal(4, LoadSettings(("CpuCountWin", "4")).CpuCountWin));
        }

        /// <summary>
        /// A missing key or a boolean written as "yes" makes the loader give back null rather than
        /// partly filled settings, and it logs the failure.
        /// </summary>
        [Theory]
        [InlineData("MaxChainedReboots", null)]
        [InlineData("AutomaticReboot", "yes")]
        public void MissingKeyOrBadValueLeavesTheDefaults(string key, string value)
        {
            Assert.Null(LoadSettings((key, value)));
            Assert.Contains("[FAILED] loading RtosSystemConfigurationService settings", Log);
        }
    }

    public class LoggingTests : ServiceTest
    {
        [Fact]
        public void ExtendedLinesAreWrittenOnlyAtExtendedLevel()
        {
            LoggingService.Log("minimal line");
            // The constructor sets the level to Minimal, so this extended line must be dropped.
            LoggingService.LogExtended("hidden line");
            LoggingService.LogLevel = LogLevel.Extended;
            LoggingService.LogExtended("extended line");

            // The leading " : " shows that each written line has a prefix before the message.
            Assert.Contains(" : minimal line", Log);
            Assert.DoesNotContain("hidden line", Log);
            Assert.Contains(" : extended line", Log);
        }
    }

    public class RteErrorTests : ServiceTest
    {
        [Fact]
        public void RebootCodeRequestsReboot()
        {
            Assert.True(RteErrorService.Instance.CheckRteRetValue(0x1082, "upload", RebootService.Instance));
            Assert.True(RebootService.Instance.RebootNeeded);
            Assert.Contains("[REBOOT] Required to update memory", Log);
        }

        /// <summary>
        /// The rows check that codes are judged on their low 16 bits: 0x10000 is accepted like 0,
        /// and 0x20001082 requests a reboot like 0x1082. Codes such as 0x104, 0x107 and 0x3A55 are
        /// rejected unless a reboot is already pending. With a reboot pending, 0x1 is still
        /// rejected and the pending flag is kept.
        /// </summary>
        [Theory]
        [InlineData(0, false, true, false)]
        [InlineData(0x10000, false, true, false)]
        [InlineData(0x104, false, false, false)]
        [InlineData(0x104, true, true, true)]
        [InlineData(0x105, false, false, false)]
        [InlineData(0x106, false, false, false)]
        [InlineData(0x107, false, false, false)]
        [InlineData(0x107, true, true, true)]
        [InlineData(0x1082, true, true, true)]
        [InlineData(0x20001082, false, true, true)]
        [InlineData(0x3A54, false, false, false)]
        [InlineData(0x3A55, false, false, false)]
        [InlineData(0x3A55, true, true, true)]
        [InlineData(0x1, true, false, true)]
        public void CodesAreJudgedOnLow16BitsAndPendingReboot(int code, bool rebootPending, bool accepted, bool rebootAfter)
        {
            RebootService.Instance.RebootNeeded = rebootPending;

            Assert.Equal(accepted, RteErrorService.Instance.CheckRteRetValue(code, "upload", RebootService.Instance));
            Assert.Equal(rebootAfter, RebootService.Instance.RebootNeeded);
        }
    }

    public class RebootTests : ServiceTest
    {
        private const string ShutdownArgs = "-r -t 0 -d p:4:1 -c Restore the RtosSystem through service!";

        [Fact]
        public void AutomaticRebootStartsChainAndCallsShutdown()
        {
            RebootService.Instance.RebootNeeded = true;
            // The second argument is the success flag, and automatic reboot is on in the shipped
            // settings.
            RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, true);

            Assert.Equal(new[] { ShutdownArgs }, Lines(ShutdownLog));
            // The first chained reboot creates the counter file with a count of 1.
            Assert.Equal(new[] { "1" }, Lines(CounterFile));
        }

        /// <summary>
        /// With the shipped settings, a stored count of 4 still reboots and stores 5. A count of 5
        /// skips the reboot but still writes 6. An empty count skips the reboot and leaves the file
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData("4", true, "5")]
        [InlineData("5", false, "6")]
        [InlineData("", false, null)]
        public void ChainedRebootsStopAtMaximum(string storedCount, bool rebooted, string newCount)
        {
            File.WriteAllText(CounterFile, storedCount + "\n");
            RebootService.Instance.RebootNeeded = true;
            RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, true);

            Assert.Equal(rebooted, Lines(ShutdownLog).Length == 1);
            Assert.Equal(newCount ?? storedCount, Lines(CounterFile)[0]);
            Assert.Equal(!rebooted, Log.Contains("SKIPPED!! MAX CNT REACHED!"));
        }

        [Fact]
        public void ManualRebootIsOnlyLogged()
        {
            RebootService.Instance.RebootNeeded = true;
            // With AutomaticReboot false, only a message is logged: shutdown is not called and no
            // counter file is created.
            RebootService.Instance.HandleRebootRequest(LoadSettings(("AutomaticReboot", "false")), true);

            Assert.Empty(Lines(ShutdownLog));
            Assert.False(File.Exists(CounterFile));
            Assert.Contains("MANUAL Reboot required!", Log);
        }

        [Theory]
        [InlineData(true, "RtE System OK")]
        [InlineData(false, "RtE System NOT OK")]
        public void NoPendingRebootLogsStatusAndEndsChain(bool success, string status)
        {
            File.WriteAllText(CounterFile, "3\n");
            // No reboot is pending here, so the success flag only chooses the status text, and the
            // counter file is deleted, ending the chain.
            RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, success);

            Assert.Contains(status, Log);
            Assert.False(File.Exists(CounterFile));
            Assert.Empty(Lines(ShutdownLog));
        }
    }
}
