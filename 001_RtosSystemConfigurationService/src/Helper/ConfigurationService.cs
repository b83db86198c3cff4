/*
 * Holds the service settings as one shared instance. The tool paths and restore file names all
 * come from the RTE root directory; for example, root "Rte" gives "Rte\RestoreBcdSettings.Xml".
 * The switches and the reboot limit are get-only, so only the constructor or an initializer can
 * set them.
 */
using System.IO;

namespace RtosSystemConfigurationService.Helper
{
    public partial class ConfigurationService : IConfigurationService
    {
        public readonly string _rteRoot;

        public static IConfigurationService Instance => instance.Value;

        public string RteRoot => _rteRoot;

        public string RtosUploadExe => Path.Combine(_rteRoot, "RtosUpload.exe");

        public string BcdEditExe => Path.Combine(_rteRoot, "bcdedit.exe");

        /// <summary>
        /// Looks up the "Windows" entry in _rteCpuInfo each time it is read.
        /// </summary>
        public int CpuCountWin => _rteCpuInfo["Windows"];

        public string RtosDevicesFilename => Path.Combine(_rteRoot, "RestoreRtosDevices.Xml");

        public string RegEntriesFilename => Path.Combine(_rteRoot, "RestoreRegEntries.Xml");

        public string BcdSettingsFilename => Path.Combine(_rteRoot, "RestoreBcdSettings.Xml");

        public bool AutomaticReboot { get; }

        public bool AutomaticRestore { get; }

        /// <summary>
        /// Upper bound that RebootService checks against its chained reboot counter.
        /// </summary>
        public int MaxChainedReboots { get; }

        public string WorkspacePath { get; }

        public string RteConfigFilePath { get; }

        public string RteImageFilePath { get; }
    }
}
