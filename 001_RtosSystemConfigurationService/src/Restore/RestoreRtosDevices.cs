/*
 * Checks the device elements under the root's devices element by their name attribute. Only the
 * name "Test1" is accepted; its parameter/value text is read into a DeviceParameterEntry. Any
 * other name is logged as unknown and stops processing with false. An empty device list returns
 * true.
 */
using System;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    internal class DeviceParameterEntry : IDeviceParameterEntry
    {
        public string Parameter { get; set; }
    }
    public class RestoreRtosDevices : RestoreBase
    {
        protected IRteErrorService _rteErrorService = RteErrorService.Instance;
        public override // mandatory
            string InstanceClassName => GetType().Name;
        public override bool DoRestore()
        {
            return LoadFile(_configService.RtosDevicesFilename);
        }
        protected override bool ProcessEntries(XDocument xDoc)
        {
            // true means no error or acceptable errors

            LogService.Info("ProcessFile - RestoreRtosDevices");
            var success = true;
            var xEntries = xDoc.Root.Element("devices").Elements("device");
            foreach (var x in xEntries)
            {
                // A device without a name attribute throws here.
                string devName = x.Attribute("name").Value;
                switch (devName)
                {
                    case "Test1":
                        {
                            // A Test1 device needs a parameter element with a value child, or
                            // .Value throws.
                            var xParameters = x.Element("parameter");
                            var parameter = new DeviceParameterEntry
                            {
                                Parameter = xParameters.Element("value").Value
                            };

                            var res = true;
                            if (!res)
                            {
                                LogService.Info($"ProcessFile - AddDevice \"{devName}\" failed");
                                success = res;
                                break;
                            }
                            // Goes on to the next device and skips the success check below.
                            continue;
                        }
                    default:
                        {
                            LogService.Info($"ProcessFile - AddDevice \"{devName}\" unknown");
                            success = false;
                            // This break leaves only the switch; the check below then leaves the
                            // loop. Example: devices Test1, Foo, Test1 → the first passes, Foo is
                            // logged and returns false, and the third is never read.
                            break;
                        }
                }
                if (!success)
                {
                    break;
                }
            }
            return success;
        }
    }
}
