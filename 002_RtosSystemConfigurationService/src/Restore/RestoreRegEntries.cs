/*
 * Keeps registry values at the data listed in the registry XML file. DoRestore loads every
 * RegEntry element into a typed entry, then compares each one with the live registry. A value that
 * does not exist is left untouched. A differing value is overwritten and read back, and if it is
 * present it flags the shared reboot service. A load failure is only logged, and an empty list
 * returns true.
 */
using RtosSystemConfigurationService.Helper;
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// RestoreRegEntries implements IRestoreBase for registry settings
    /// </summary>
    public class RestoreRegEntries : RestoreBase
    {
        private readonly RegistryEntries _registryEntries = new();

        public RestoreRegEntries(IConfigurationService configService, IRebootService rebootService, IExecuteService executeService)
        : base(configService, rebootService, executeService)
        {
        }

        public override string InstanceClassName => "RestoreRegEntries";

        public override bool DoRestore()
        {
            var success = true;

            if (!LoadFile(_configService.RegEntriesFilename))
            {
                LoggingService.Log(
                    "[FAILED] DoRestore(RegEntries) - LoadFile failed!");
            }

            if (!_registryEntries.Any())
                return true;

            foreach (var regEntry in _registryEntries)
            {
                success &= RestoreRegEntry(regEntry);
            }

            return success;
        }

        protected override bool ProcessEntries(XDocument xDoc)
        {
            foreach (var element in xDoc.Descendants("RegEntry"))
            {
                // convert into correct type
                object valObj = bool.Parse(element.Attribute("AsDWORD")!.Value)
                    ? int.Parse(element.Attribute("Data")!.Value)
                    : element.Attribute("Data")!.Value;

                _registryEntries.Add(new RegistryEntry
                {
                    Key = element.Attribute("Key")!.Value,
                    Value = element.Attribute("Value")!.Value,
                    Data = valObj
                });
            }

            return true;
        }

        private bool RestoreRegEntry(IRegistryEntry entry)
        {
            var logMsg = $"{nameof(RestoreRegEntry)}! Key:{entry.Key} Value:{entry.Value} Data:{entry.Data}";

            // With a null default, this returns null both for a missing key and for a missing
            // value name, and such values are never created.
            var value = Registry.GetValue(entry.Key, entry.Value, null);

            if (value == null)
            {
                LoggingService.Log($"[SUCCESS] {logMsg} - [NO ACTION]");
                return true;
            }

            // Equals compares the boxed objects, so types must match: a DWORD read back as int
            // equals an int entry with the same number.
            if (!value.Equals(entry.Data))
            {
                Registry.SetValue(entry.Key, entry.Value, entry.Data);

                // The read-back checks only that the value exists, not that it now equals Data.
                var retval = Registry.GetValue(entry.Key, entry.Value, null);
                if (retval == null)
                {
                    LoggingService.Log($"[FAILED] {logMsg}");
                    return false;
                }

                _rebootService.RebootNeeded = true;
                LoggingService.Log($"[SUCCESS] {logMsg} - [RESTORED]");
            }
            
            return true;
        }
    }
}
