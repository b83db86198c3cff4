using System;
using System.IO;
using Microsoft.Win32;
using RtosSystemConfigurationService.Helper;
using RtosSystemConfigurationService.Restore;
using RtosSystemConfigurationService.SystemCheck;
using Xunit;

namespace RtosSystemConfigurationService.Tests
{
    public class SystemCheckTests : ServiceTest
    {
        [Fact]
        public void CompleteRteRootPasses()
        {
            Assert.True(new SystemCheckEnvironment().DoCheck());
            Assert.Contains("[SUCCESS] SystemCheckEnvironment", Log);
        }

        [Theory]
        [InlineData(null, "RTE_ROOT not found!")]
        [InlineData("Drivers/RTOS_Installer.inf", "RtosUpload.exe not found!")]
        [InlineData("RtosUpload.exe", "RTOS_Installer.inf not found!")]
        public void IncompleteRteRootFails(string onlyFile, string failure)
        {
            // A null root clears RTE_ROOT. Any other row builds a fresh temporary root holding
            // only the named file, with Drivers created first so the .inf path can be written.
            string root = null;
            if (onlyFile != null)
            {
                root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path.Combine(root, "Drivers"));
                File.WriteAllText(Path.Combine(root, onlyFile), "");
            }

            Environment.SetEnvironmentVariable("RTE_ROOT", root);
            try
            {
                Assert.False(new SystemCheckEnvironment().DoCheck());
            }
            finally
            {
                // The static constructor sets RTE_ROOT only once, so later tests depend on it
                // being put back here, even when the assertion throws.
                Environment.SetEnvironmentVariable("RTE_ROOT", RteRoot);
            }

            Assert.Contains(failure, Log);
        }
    }

    public class RestoreModuleTests : ServiceTest
    {
        private const string TestKey = @"HKEY_CURRENT_USER\Software\RtosSystemConfigurationServiceTests";

        /// <summary>
        /// Any name not matched falls through to RestoreMemCfg, which is how "MemCfg" reaches it
        /// below.
        /// </summary>
        private static IRestoreBase Module(string name) => name switch
        {
            "RtosDevices" => new RestoreRtosDevices(ConfigurationService.Instance, RebootService.Instance, ExecuteService.Instance, RteErrorService.Instance),
            "Registry" => new RestoreRegEntries(ConfigurationService.Instance, RebootService.Instance, ExecuteService.Instance),
            "BcdEdit" => new RestoreBcdSettings(ConfigurationService.Instance, RebootService.Instance, ExecuteService.Instance),
            _ => new RestoreMemCfg(ConfigurationService.Instance, RebootService.Instance, ExecuteService.Instance, RteErrorService.Instance)
        };

        [Fact]
        public void DeviceListReachesTheUploader()
        {
            // The "OLD" line must disappear, showing that the uploader receives a fresh list
            // rather than an appended one. The parameter containing a space reaches it as a single
            // line.
            File.WriteAllText(DeviceList, "OLD\n");
            File.WriteAllText(ConfigurationService.Instance.RtosDevicesFilename,
                @"<RtosDevices><RtosDevice Parameter=""PCI\VEN_1""/><RtosDevice Parameter=""PCI\VEN_2 X""/></RtosDevices>");

            Assert.True(Module("RtosDevices").DoRestore());
            Assert.Equal(new[] { @"PCI\VEN_1", @"PCI\VEN_2 X" }, Lines(DeviceList));

            File.WriteAllText(DeviceList, "OLD\n");
            // Running from an empty folder must still find the device list file and produce the
            // same result.
            FromOtherFolder(() => Assert.True(Module("RtosDevices").DoRestore()));
            Assert.Equal(new[] { @"PCI\VEN_1", @"PCI\VEN_2 X" }, Lines(DeviceList));
        }

        [Fact]
        public void WrongRegistryValuesAreCorrected()
        {
            // Text holds a wrong string and Number a wrong value. Missing is never created, and
            // the list must leave it so, because values that do not exist are not added.
            Registry.SetValue(TestKey, "Text", "wrong");
            Registry.SetValue(TestKey, "Number", 5);
            File.WriteAllText(ConfigurationService.Instance.RegEntriesFilename, $@"<RegEntries>
  <RegEntry Key=""{TestKey}"" Value=""Text"" Data=""right"" AsDWORD=""false""/>
  <RegEntry Key=""{TestKey}"" Value=""Number"" Data=""1"" AsDWORD=""true""/>
  <RegEntry Key=""{TestKey}"" Value=""Missing"" Data=""1"" AsDWORD=""true""/>
</RegEntries>");

            Assert.True(Module("Registry").DoRestore());
            Assert.Equal("right", Registry.GetValue(TestKey, "Text", null));
            // The DWORD entry is written as a number, so the registry gives back the integer 1
            // rather than the string.
            Assert.Equal(1, Registry.GetValue(TestKey, "Number", null));
            Assert.Null(Registry.GetValue(TestKey, "Missing", null));
            Assert.True(RebootService.Instance.RebootNeeded);

            RebootService.Instance.RebootNeeded = false;
            Assert.True(Module("Registry").DoRestore());
            Assert.False(RebootService.Instance.RebootNeeded);
        }

        [Fact]
        public void DifferingBootSettingsAreSet()
        {
            // The store starts with numproc 5 and hypervisorlaunchtype Auto, while description
            // already matches.
            File.WriteAllText(BcdStore, "{current} numproc 5\n{current} hypervisorlaunchtype Auto\n{current} description RTOS and Windows\n");
            File.WriteAllText(ConfigurationService.Instance.BcdSettingsFilename, @"<BcdEntries>
  <BcdEntry Store=""Current"" Property=""hypervisorlaunchtype"" Value=""Off"" MustExist=""false""/>
  <BcdEntry Store=""Current"" Property=""description"" Value=""RTOS and Windows"" MustExist=""true""/>
</BcdEntries>");

            Assert.True(Module("BcdEdit").DoRestore());
            Assert.Equal(new[] { "{current} description RTOS and Windows", "{current} numproc 3", "{current} hypervisorlaunchtype Off" }, Lines(BcdStore));
            Assert.True(RebootService.Instance.RebootNeeded);

            RebootService.Instance.RebootNeeded = false;
            Assert.True(Module("BcdEdit").DoRestore());
            Assert.False(RebootService.Instance.RebootNeeded);
        }

        [Theory]
        [InlineData("", "false", false)]
        [InlineData("", "true", true)]
        [InlineData("{current} nxoptions AlwaysOff\n{current} nx optout\n", "false", false)]
        public void BootSettingIsSetOnlyWhenMissingAndRequiredOrDifferent(string storeLines, string mustExist, bool set)
        {
            // The store starts with numproc 3, so only the nx entry can cause a change or a reboot
            // request.
            File.WriteAllText(BcdStore, "{current} numproc 3\n" + storeLines);
            File.WriteAllText(ConfigurationService.Instance.BcdSettingsFilename,
                $@"<BcdEntries><BcdEntry Store=""Current"" Property=""nx"" Value=""OptOut"" MustExist=""{mustExist}""/></BcdEntries>");

            Assert.True(Module("BcdEdit").DoRestore());
            // An absent setting is written only when MustExist is true. In the third row, "nx
            // optout" counts as equal to OptOut despite the case difference, and the nxoptions
            // line is not taken for nx.
            Assert.Equal(set, Array.IndexOf(Lines(BcdStore), "{current} nx OptOut") >= 0);
            Assert.Equal(set, RebootService.Instance.RebootNeeded);
        }

        [Theory]
        [InlineData(false, "UPLOAD config Workspace/RteConfig.cfg image Workspace/RteImage.img")]
        [InlineData(true, "UPLOAD memcfg -a config Workspace/RteConfig.cfg")]
        public void MemoryConfigurationIsUploaded(bool rebootPending, string upload)
        {
            RebootService.Instance.RebootNeeded = rebootPending;

            Assert.True(Module("MemCfg").DoRestore());
            Assert.Contains(upload, Lines(UploadLog));
        }

        [Fact]
        public void FailedUploadFailsTheRestore()
        {
            var settings = LoadSettings(("RteImageFilePath", @"Workspace\Missing.img"));

            Assert.False(new RestoreMemCfg(settings, RebootService.Instance, ExecuteService.Instance, RteErrorService.Instance).DoRestore());
            Assert.Contains("[ERROR] 0x1", Log);
        }

        /// <summary>
        /// Each row breaks one list: a device with no Parameter, AsDWORD given as "yes", and a boot
        /// entry without MustExist.
        /// </summary>
        [Theory]
        [InlineData("RtosDevices", "<RtosDevices><RtosDevice/></RtosDevices>")]
        [InlineData("Registry", @"<RegEntries><RegEntry Key=""" + TestKey + @""" Value=""Text"" Data=""1"" AsDWORD=""yes""/></RegEntries>")]
        [InlineData("BcdEdit", @"<BcdEntries><BcdEntry Store=""Current"" Property=""nx"" Value=""OptOut""/></BcdEntries>")]
        public void BrokenListFileIsLoggedAndSkipped(string list, string content)
        {
            Registry.SetValue(TestKey, "Text", "wrong");
            File.WriteAllText(BcdStore, "{current} numproc 3\n");
            // Writing list + ".xml" in the current folder replaces the file that the module reads.
            File.WriteAllText(list + ".xml", content);

            // A broken list is logged and skipped: the module still returns true, and the
            // uploader, registry and boot store are left untouched.
            Assert.True(Module(list).DoRestore());
            Assert.Contains("[FAILED] loading RtosSystemConfigurationService entries", Log);
            Assert.Empty(Lines(UploadLog));
            Assert.Equal("wrong", Registry.GetValue(TestKey, "Text", null));
            Assert.Equal(new[] { "{current} numproc 3" }, Lines(BcdStore));
        }
    }

    public class RestoreManagerTests : ServiceTest
    {
        [Fact]
        public void WholePassRestoresAndRequestsReboot()
        {
            File.WriteAllText(ConfigurationService.Instance.RtosDevicesFilename, @"<RtosDevices><RtosDevice Parameter=""PCI\VEN_1""/></RtosDevices>");
            File.WriteAllText(ConfigurationService.Instance.RegEntriesFilename, "<RegEntries/>");
            File.WriteAllText(ConfigurationService.Instance.BcdSettingsFilename, "<BcdEntries/>");

            // The device list is uploaded, numproc 3 is written into the empty store, and the
            // memory upload uses memcfg -a, meaning a reboot was already pending when that step
            // ran. HandleRebootIfRequired then calls shutdown exactly once.
            Assert.True(RestoreManager.Instance.DoCheckAndRestore());
            RestoreManager.Instance.HandleRebootIfRequired(true);

            Assert.Equal(new[] { @"PCI\VEN_1" }, Lines(DeviceList));
            Assert.Equal(new[] { "{current} numproc 3" }, Lines(BcdStore));
            Assert.Contains("UPLOAD memcfg -a config Workspace/RteConfig.cfg", Lines(UploadLog));
            Assert.Single(Lines(ShutdownLog));
        }
    }
}
