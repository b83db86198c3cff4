/*
 * Applies boot settings from the bcdsetting entries under the root's bcd element. Each entry is
 * one bcdedit set call. A Failed result stops processing only when the entry's mustexist is true.
 * Any RebootReq result sets the shared reboot flag.
 */
using System.Diagnostics;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    internal class BcdSetting : IBcdSetting
    {
        public string Store { get; set; }
        public string Property { get; set; }
        public string Value { get; set; }
        public bool MustExist { get; set; }
    }
    public class RestoreBcdSettings : RestoreBase
    {
        /// <summary>
        /// Returns the runtime type name, so a derived class reports its own name.
        /// </summary>
        public // mandatory
            override string InstanceClassName => GetType().Name;

        public override bool DoRestore()
        {
            return LoadFile(_configService.BcdSettingsFilename);
        }

        /// <summary>
        /// Entries are applied in document order, and processing stops at the first Failed result
        /// whose entry is marked mustexist.
        /// </summary>
        protected override bool ProcessEntries(XDocument xDoc)
        {
            // true means no error or acceptable errors

            LogService.Info("ProcessFile - RestoreBcdSettings");
            var success = true;
            var xEntries = xDoc.Root.Element("bcd").Elements("bcdsetting");
            foreach (var xEntry in xEntries)
            {
                var bcdSetting = new BcdSetting
                {
                    Store = xEntry.Element("store")?.Value,
                    Property = xEntry.Element("property").Value,
                    Value = xEntry.Element("value").Value,
                    MustExist = bool.Parse(xEntry.Element("mustexist").Value)
                };

                Trace.WriteLine($"Restore: BCD Set \"{bcdSetting.Store}\" \"{bcdSetting.Property}\" \"{bcdSetting.Value}\" \"{bcdSetting.MustExist}\"");
                var ret = _executeService.ExecBcdEdit(bcdSetting.Store, bcdSetting.Property, bcdSetting.Value);
                if (ret != ExecResult.Ok)
                {
                    // RebootReq never counts as an error here, even when mustexist is true. For
                    // example, mustexist=true with RebootReq is logged as "NOT an error", and the
                    // reboot is then scheduled below.
                    if (bcdSetting.MustExist && ret == ExecResult.Failed)
                    {
                        var errorMsg = $"BCD Set \"{bcdSetting.Store}\" \"{bcdSetting.Property}\" \"{bcdSetting.Value}\" failed - this IS an error";
                        LogService.Error(msg: errorMsg);
                        success = false;
                        // Leaves the loop, so the entries after the failing one are not applied.
                        break;
                    }
                    else
                    {
                        var infoMsg = $"BCD Set \"{bcdSetting.Store}\" \"{bcdSetting.Property}\" \"{bcdSetting.Value}\" failed - NOT an error";
                        LogService.Info(infoMsg);
                    }
                }
                if (ret == ExecResult.RebootReq)
                {
                    // The shared flag is read later by HandleRebootRequest.
                    _rebootService.RebootNeeded = true;
                    LogService.Info($"BCD Set \"{bcdSetting.Store}\" {bcdSetting.Property} \"{bcdSetting.Value}\" needs reboot -> schedule reboot");
                }
            }
            return success;
        }
    }
}
