/*
 * Reads the entry elements under the root's entries element into RegistryEntry objects. Each entry
 * is only written to the trace and marked "Ignored"; nothing else is done with it. So the result
 * is true whenever the document has the expected shape and each entry has its key, value and data
 * elements.
 */
using System;
using System.Diagnostics;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    internal class RegistryEntry : IRegistryEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Holds the text of the data element, even though the property is typed as object.
        /// </summary>
        public object Data { get; set; }
    }

    public class RestoreRegEntries : RestoreBase
    {
        public override // mandatory
            string InstanceClassName => GetType().Name;

        public override bool DoRestore()
        {
            return LoadFile(_configService.RegEntriesFilename);
        }

        protected override bool ProcessEntries(XDocument xDoc)
        {
            LogService.Info("ProcessFile - RestoreRegEntries");
            var success = true;
            var xEntries = xDoc.Root.Element("entries").Elements("entry");
            foreach (var x in xEntries)
            {
                var registryEntry = new RegistryEntry
                {
                    Key = x.Element("key").Value,
                    Value = x.Element("value").Value,
                    Data = x.Element("data").Value
                };

                Trace.WriteLine($"Restore: Set \"{registryEntry.Key}\" \"{registryEntry.Value}\" "+
                    $"Type {TypeCode.Object} \"{registryEntry.Data}\" -> Ignored");
            }
            return success;
        }
    }
}
