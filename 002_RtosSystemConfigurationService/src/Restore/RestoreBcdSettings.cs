/*
 * Brings Windows boot configuration values back to their expected settings. DoRestore first queues
 * a fixed NumProc entry derived from CpuCountWin, then adds the BcdEntry elements from the
 * configured XML file. A load failure is only logged, so queued entries are still processed. For
 * each entry it runs bcdedit /enum on the entry's store, finds the line that starts with the
 * property name and compares its value. On a mismatch, or when the property is absent and
 * MustExist is set, it runs bcdedit /set and flags the shared reboot service.
 */
using RtosSystemConfigurationService.Helper;
using System;
using System.Linq;
using System.Xml.Linq;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RestoreBcdSettings implements IRestoreBase for BcdEdit parameters
    /// </summary>
    public class RestoreBcdSettings : RestoreBase
    {
        /// <summary>
        /// Entries accumulate with each LoadFile call; nothing here clears the list.
        /// </summary>
        private readonly BcdSettings _bcdSettings = new();

        public RestoreBcdSettings(IConfigurationService configService, IRebootService rebootService, IExecuteService executeService)
        : base(configService, rebootService, executeService)
        {
        }

        public override string InstanceClassName => "RestoreBcdSettings";

        public override bool DoRestore()
        {
            var success = true;

            if (!LoadFile(_configService.BcdSettingsFilename))
            {
                LoggingService.Log(
                    "[FAILED] RestoreBcdSettings - LoadFile failed!");
            }

            if (!_bcdSettings.Any())
                return true;

            LoggingService.LogExtended("---------------------------------------------------------------");
            // The /enum call runs even when extended logging is off, because the argument is
            // evaluated before LogExtended checks the level.
            LoggingService.LogExtended("[INFO] bcdedit output: " + _executeService.ExecBcdEditEnum("Current"));
            LoggingService.LogExtended("---------------------------------------------------------------\n");

            foreach (var bcdSetting in _bcdSettings)
            {
                // &= lets the loop go on after a failure, so every setting is tried.
                success &= RestoreSetting(bcdSetting);
            }

            return success;
        }

        protected override bool ProcessEntries(XDocument xDoc)
        {
            foreach (var element in xDoc.Descendants("BcdEntry"))
            {
                // A missing attribute or a MustExist other than true/false throws. The base
                // LoadFile catches this, logs it and returns false, and entries added before the
                // bad element stay in the list.
                _bcdSettings.Add(new BcdSetting
                {
                    Store = element.Attribute("Store")!.Value,
                    Property = element.Attribute("Property")!.Value,
                    Value = element.Attribute("Value")!.Value,
                    MustExist = bool.Parse(element.Attribute("MustExist")!.Value)
                });


            }

            return true;
        }

        protected override bool LoadFile(string filename)
        {
            // With CpuCountWin 3, this entry asks for numproc 3 in {Current}. MustExist makes a
            // missing numproc line count as needing a restore.
            var bcdSetting = new BcdSetting
            {
                Store = "Current",
                Property = "NumProc",
                Value = _configService.CpuCountWin.ToString(),
                MustExist = true
            };

            _bcdSettings.Add(bcdSetting);

            // The base LoadFile returns true when the file does not exist, and then only this
            // NumProc entry is processed.
            return base.LoadFile(filename);
        }

        private static bool AnalyzeBcdEditOutput(IBcdSetting setting, string? output)
        {
            if (string.IsNullOrEmpty(output))
            {
                return false;
            }

            // Lines are split only on "\r\n", the Windows line ending.
            var lines = output.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // The property is the first word of its line, so "nx" does not match "nxoptions".
            var matchline = lines.FirstOrDefault(line => line.StartsWith(setting.Property + " ", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(matchline))
            {
                // The property is absent, so a restore happens only if MustExist is set; a missing
                // optional setting is left alone.
                return setting.MustExist;
            }

            // Expects lines of the form "name value", for example "numproc 3" splits into
            // ["numproc","3"]; a value with spaces stays whole, "description Windows 10" gives
            // ["description","Windows 10"]. A line with no value would make seglist[1] throw.
            var seglist = matchline.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            LoggingService.LogExtended($"[INFO] matchline: {matchline} [split]: i0: {seglist[0]}, i1: {seglist[1]}");

            // True means the values differ and a restore is needed: the line "numproc 2" against
            // Value "3" returns true, while "numproc 3" returns false, and case is ignored.
            return !seglist[1].Equals(setting.Value, StringComparison.OrdinalIgnoreCase);
        }

        private bool RestoreNeeded(IBcdSetting setting)
        {
            // Each setting runs its own /enum on its own store, so entries may target different
            // stores.
            var output = _executeService.ExecBcdEditEnum(setting.Store);
            return AnalyzeBcdEditOutput(setting, output);
        }
        
        private bool RestoreSetting(IBcdSetting setting)
        {
            if (!RestoreNeeded(setting))
            {
                return true;
            }

            var logMsg = $"RestoreBcdSetting: Store: {setting.Store}, Property: {setting.Property}, Value: {setting.Value}, MustExist: {setting.MustExist}";

            // ExecBcdEdit returns RebootReq on exit code 0, so every successful set goes through
            // the first case.
            switch (_executeService.ExecBcdEdit(setting.Store, setting.Property, setting.Value))
            {
                case ExecResult.RebootReq:
                    // The reboot service instance is shared; RestoreMemCfg, which runs later,
                    // reads this flag to pick its uploader arguments.
                    _rebootService.RebootNeeded = true;
                    LoggingService.Log("[SUCCESS] " + logMsg);
                    return true;
                case ExecResult.Ok:
                    LoggingService.Log("[SUCCESS] " + logMsg);
                    return true;
                default:
                    LoggingService.Log("[FAILED] " + logMsg);
                    return false;
            }
        }
    }
}
