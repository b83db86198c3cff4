/*
 * Read-only settings: root directory, tool paths, restore file names, reboot and restore switches,
 * the chained reboot limit, and workspace and image paths.
 */
namespace RtosSystemConfigurationService.Helper
{
    public interface IConfigurationService
    {
        string RteRoot { get; }

        string RtosUploadExe { get; }                       // call use -nosleep ...

        string BcdEditExe { get; }

        int CpuCountWin { get; }

        string RtosDevicesFilename { get; }
        string RegEntriesFilename { get; }
        string BcdSettingsFilename { get; }

        bool AutomaticReboot { get; }
        bool AutomaticRestore { get; }
        int MaxChainedReboots { get; }

        string WorkspacePath { get; }
        string RteConfigFilePath { get; }
        string RteImageFilePath { get; }
    }
}
