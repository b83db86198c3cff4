/*
 * Read-only settings for the restore service: tool paths, data file names, reboot policy and
 * workspace locations.
 */
namespace RtosSystemConfigurationService.Helper
{
    /// <summary>
    /// Represents the restore application settings.
    /// </summary>
    public interface IConfigurationService
    {
        string RteRoot { get; }

        string RtosUploadExe { get; }

        string BcdEditExe { get; }

        int CpuCountWin { get; }

        string RtosDevicesFilename { get; }

        string RegEntriesFilename { get; }

        string BcdSettingsFilename { get; }

        bool AutomaticReboot { get; }

        bool AutomaticRestore { get; }

        /// <summary>
        /// Cap on consecutive automatic reboots; RebootService compares its persisted counter
        /// against it.
        /// </summary>
        int MaxChainedReboots { get; }

        string WorkspacePath { get; }

        string RteConfigFilePath { get; }

        string RteImageFilePath { get; }
    }
}
