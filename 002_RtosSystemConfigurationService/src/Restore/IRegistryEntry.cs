/*
 * One registry entry made of a key, a value and untyped data.
 */
namespace RtosSystemConfigurationService.Restore
{
    // ReSharper disable once UnusedType.Global
    internal interface IRegistryEntry
    {
        string Key { get; set; }

        string Value { get; set; }

        object Data { get; set; }
    }
}
