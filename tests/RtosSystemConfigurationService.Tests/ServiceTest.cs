using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;
using Xunit;

// The services are singletons shared by all tests, and the stand-ins keep their state in files.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RtosSystemConfigurationService.Tests
{
    /// <summary>
    /// Runs each test as the service runs: in its output folder, with RTE_ROOT at the stand-in RTE
    /// root and the stand-ins of stubs/ first on PATH. Every test starts with no log, no reboot
    /// counter, no pending reboot and empty stand-in state.
    /// </summary>
    public abstract class ServiceTest
    {
        private static readonly string OutputFolder = Path.GetDirectoryName(typeof(ServiceTest).Assembly.Location)!;
        protected static readonly string Stubs = FindStubs(OutputFolder);
        protected static readonly string RteRoot = Path.Combine(Stubs, "rte");
        protected static readonly string UploadLog = Path.Combine(RteRoot, "RtosUpload.log");
        protected static readonly string DeviceList = Path.Combine(RteRoot, "RtosDevices.list");
        protected static readonly string BcdStore = Path.Combine(Stubs, "BcdStore.state");
        protected static readonly string ShutdownLog = Path.Combine(Stubs, "shutdown.log");
        protected const string CounterFile = "RebootCounterFile.tmp";
        private const string LogFile = "RtosSystemConfigurationServiceLog.txt";

        static ServiceTest()
        {
            Environment.CurrentDirectory = OutputFolder;
            Environment.SetEnvironmentVariable("RTE_ROOT", RteRoot);
            Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        protected ServiceTest()
        {
            RebootService.Instance.RebootNeeded = false;
            LoggingService.LogLevel = LogLevel.Minimal;
            foreach (var file in new[] { LogFile, CounterFile, UploadLog, DeviceList, BcdStore, ShutdownLog })
            {
                File.Delete(file);
            }
        }

        protected static string Log => File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";

        protected static string[] Lines(string file) => File.Exists(file) ? File.ReadAllLines(file) : new string[0];

        /// <summary>
        /// Loads settings through the service's own loader: the shipped settings with the given keys
        /// set, or removed where the value is null.
        /// </summary>
        protected static IConfigurationService LoadSettings(params (string Key, string Value)[] changes)
        {
            var doc = XDocument.Load(Path.Combine(OutputFolder, "RtosSystemConfigurationService.xml"));
            foreach (var (key, value) in changes)
            {
                var setting = doc.Descendants("Setting").Single(s => s.Attribute("Key")!.Value == key);
                if (value == null)
                    setting.Remove();
                else
                    setting.SetAttributeValue("Value", value);
            }

            doc.Save(Path.Combine(OutputFolder, "TestSettings.xml"));
            var load = typeof(ConfigurationService).GetMethod("LoadConfigurationFromFile", BindingFlags.NonPublic | BindingFlags.Static);
            return (IConfigurationService)load!.Invoke(null, new object[] { "TestSettings.xml" });
        }

        /// <summary>
        /// Runs the action in an empty current directory, as a Windows service starts in the system
        /// folder and not in its own.
        /// </summary>
        protected static void FromOtherFolder(Action action)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Environment.CurrentDirectory = folder;
            try
            {
                action();
            }
            finally
            {
                Environment.CurrentDirectory = OutputFolder;
                Directory.Delete(folder, true);
            }
        }

        private static string FindStubs(string folder)
        {
            var stubs = Path.Combine(folder, "stubs");
            return Directory.Exists(stubs) ? stubs : FindStubs(Path.GetDirectoryName(folder)!);
        }
    }
}
