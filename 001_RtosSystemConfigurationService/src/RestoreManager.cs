/*
 * Runs every restore step that IRestoreManagerHelpers.GetEntriesFromType returns and merges their
 * results into one flag. It then passes that flag on to the shared reboot service. A failing step
 * does not stop the later steps, so each step still gets its chance to apply its settings.
 */
using RtosSystemConfigurationService.Helper;
using RtosSystemConfigurationService.Restore;

namespace RtosSystemConfigurationService
{
    public partial class RestoreManager : IRestoreManager
    {
        public static IRestoreManager Instance => instance.Value;

        /// <summary>
        /// Returns true only if no step returned false; a single failing step makes the result
        /// false even when later steps succeed.
        /// </summary>
        public bool DoCheckAndRestore()
        {
            var success = true;
            var restoreClassNames = IRestoreManagerHelpers.GetEntriesFromType();
            foreach (var restoreClassName in restoreClassNames)
            {
                var res = restoreClassName.DoRestore();
                if (!res)
                {
                    success = res;
                }
            }
            return success;
        }

        /// <summary>
        /// Uses the shared configuration, so the reboot limit and the automatic-reboot switch come
        /// from ConfigurationService.Instance and not from the caller.
        /// </summary>
        public void HandleRebootIfRequired(bool success)
        {
            RebootService.Instance.HandleRebootRequest(ConfigurationService.Instance, success);
        }
    }
}
