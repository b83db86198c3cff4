/*
 * Registry key, value name and data read from the restore XML.
 */
namespace RtosSystemConfigurationService.Restore
{
    internal interface IRegistryEntry
    {
        string Key { get; set; }
        string Value { get; set; }
        object Data { get; set; }
    }
}
