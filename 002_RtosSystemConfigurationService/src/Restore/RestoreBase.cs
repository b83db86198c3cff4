using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using RtosSystemConfigurationService.Helper;

namespace RtosSystemConfigurationService.Restore
{
    /// <summary>
    /// Abstract RestoreBase class is the base class of all Restore implementations.
    /// It controls the flow and uses the individual implementations to check for consistancy
    /// and to restore the needed parameters.
    /// </summary>
    public abstract class RestoreBase : IRestoreBase
    {
        // Services
        protected readonly IRebootService _rebootService;
        protected readonly IConfigurationService _configService;
        protected readonly IExecuteService _executeService;

        /// <summary>
        /// Abstract DoRestore method do be inplemented by the derived class.
        /// </summary>
        /// <returns>True if check was successfull otherwise false</returns>
        public abstract bool DoRestore();

        protected RestoreBase(IConfigurationService configService, IRebootService rebootService, IExecuteService executeService)
        {
            _configService = configService;
            _rebootService = rebootService;
            _executeService = executeService;
        }

        /// <summary>
        /// The default accepts any document and stores nothing. Derived classes parse their own
        /// element names.
        /// </summary>
        protected virtual bool ProcessEntries(XDocument xDoc)
        {
            return true;
        }

        /// <summary>
        /// A missing file is not an error: it returns true and leaves the entry list unchanged.
        /// Parse errors, including missing attributes and bad bool or int values, are caught here
        /// and logged.
        /// </summary>
        protected virtual bool LoadFile(string filename)
        {
            // A relative name is looked up and loaded in the assembly directory, whatever the
            // current directory is.
            var fullName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)??".\\", filename);
            if (File.Exists(fullName))
            {
                try
                {
                    var doc = XDocument.Load(fullName);
                    return doc.Document != null && ProcessEntries(doc);
                }
                catch (Exception ex)
                {
                    LoggingService.Log($"[FAILED] loading RtosSystemConfigurationService entries '{fullName}' failed with exception:\n{ex}");
                    return false;
                }
            }

            return true;
        }

        public abstract string InstanceClassName { get; }

    }
}
