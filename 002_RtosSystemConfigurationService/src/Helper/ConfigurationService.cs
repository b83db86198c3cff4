/*
 * Supplies the service settings through a static Instance that is built once, when the class is
 * first used. At that point it looks for RtosSystemConfigurationService.xml beside the executing
 * assembly and reads the Key and Value attributes of every Setting element into a dictionary. The
 * instance is then built from that dictionary. If the file is absent or loading fails, the
 * parameterless constructor keeps the inline defaults. RTE_ROOT is read from the environment on
 * construction and is the base of the uploader path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Implementation of IConfigurationService
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        // PATHs
        public readonly string _rteRoot = Environment.GetEnvironmentVariable("RTE_ROOT");

        /// <summary>
        /// These inline values apply only to the default instance; the file-based constructor
        /// overwrites every one of them.
        /// </summary>
        public int CpuCountWin { get; } = 3;

        // xml list filenames
        public string RtosDevicesFilename { get; } = "RtosDevices.xml";
        public string RegEntriesFilename { get; } = "Registry.xml";
        public string BcdSettingsFilename { get; } = "BcdEdit.xml";
        public bool AutomaticReboot { get; } = true;
        public bool AutomaticRestore { get; } = true;
        public int MaxChainedReboots { get; } = 5;

        // programs
        public string RteRoot => _rteRoot;
        /// <summary>
        /// When RTE_ROOT is unset, this falls back to the current directory, giving
        /// ".\RtosUpload.exe".
        /// </summary>
        public string RtosUploadExe => Path.Combine(RteRoot??".\\", "RtosUpload.exe");
        public string BcdEditExe => "BcdEdit.exe";

        /// <summary>
        /// These three have no default, so they stay null when the defaults are used.
        /// </summary>
        public string WorkspacePath { get; }
        public string RteConfigFilePath { get; }
        public string RteImageFilePath { get; }

        private ConfigurationService()
        {
        }

        /// <summary>
        /// Every key must be present. A missing key throws KeyNotFoundException and a malformed
        /// number or boolean throws FormatException; both reach the catch in
        /// LoadConfigurationFromFile, which then returns null.
        /// </summary>
        private ConfigurationService(Dictionary<string, string> settings)
        {
            CpuCountWin = int.Parse(settings["CpuCountWin"]);
            RtosDevicesFilename = settings["RtosDevicesFilename"];
            RegEntriesFilename = settings["RegEntriesFilename"];
            BcdSettingsFilename = settings["BcdSettingsFilename"];
            AutomaticReboot = bool.Parse(settings["AutomaticReboot"]);
            AutomaticRestore = bool.Parse(settings["AutomaticRestore"]);
            MaxChainedReboots = int.Parse(settings["MaxChainedReboots"]);
            WorkspacePath = settings["WorkspacePath"];
            RteConfigFilePath = settings["RteConfigFilePath"];
            RteImageFilePath = settings["RteImageFilePath"];
        }

        private static IConfigurationService LoadConfigurationFromFile( string filename)
        {
            var fullName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)??".\\", filename);
            if (File.Exists(fullName))
            {
                try
                {
                    var doc = XDocument.Load(fullName);
                    if (doc.Document != null)
                    {
                        // A duplicate Key makes ToDictionary throw, and a Setting without Key or
                        // Value throws on the null-forgiving access; either lands in the catch
                        // below.
                        var settings = doc.Descendants("Setting")
                            .ToDictionary(v => v.Attribute("Key")!.Value, v => v.Attribute("Value")!.Value);
                        return new ConfigurationService(settings);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Log($"[FAILED] loading RtosSystemConfigurationService settings '{fullName}' failed with exception:\n{ex}");
                    return null;
                }
            }

            return null;
        }
        /// <summary>
        /// A null result from loading falls back to the defaults, so Instance is never null.
        /// </summary>
        public static IConfigurationService Instance { get; } = LoadConfigurationFromFile("RtosSystemConfigurationService.xml") ?? new ConfigurationService();
    }
}
