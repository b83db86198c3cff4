/*
 * Contract for one restore step: run it, report success, and give its class name.
 */
namespace RtosSystemConfigurationService.Restore
{
    public interface IRestoreBase
    {
        bool DoRestore();
        string InstanceClassName { get; }
    }
}
