/*
 * One restore step whose DoRestore returns a success flag, plus a name property.
 */
namespace RtosSystemConfigurationService.Restore
{
    public interface IRestoreBase
    {
        bool DoRestore();

        string InstanceClassName { get; }
    }
}
