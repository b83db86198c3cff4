/*
 * Base class for the restore steps. It holds the reboot, configuration and execution services that
 * the steps share. LoadFile reads an XML file into a document and hands it to the ProcessEntries
 * override of the subclass. A missing file counts as success, so a step without a settings file
 * does not fail the whole restore.
 */
using System.IO;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    public abstract class RestoreBase : IRestoreBase
    {
        protected readonly IRebootService _rebootService;
        protected readonly IConfigurationService _configService;
        protected readonly IExecuteService _executeService;

        public abstract bool DoRestore();
        public abstract string InstanceClassName { get; }

        /// <summary>
        /// The default accepts any document; the file-based subclasses override this method to
        /// apply their entries.
        /// </summary>
        protected virtual bool ProcessEntries(XDocument xDoc)
        {
            return true;
        }

        protected virtual bool LoadFile(string filename)
        {
            LogService.Info($"LoadFile(\"{filename}\")");
            bool success;
            if (File.Exists(filename))
            {
                XDocument xDoc;
                // The stream is closed before processing begins, and LoadFile catches nothing, so
                // a parse error from XDocument.Load goes up to the caller.
                using (var s = File.OpenRead(filename))
                {
                    xDoc = XDocument.Load(s);
                }
                success = ProcessEntries(xDoc);
            }
            else
            {
                LogService.Info("File not found");
                // No file means nothing to restore, so the result is true.
                success = true;
            }
            LogService.Info($"LoadFile(\"{filename}\") done");
            return success;
        }
    }
}
