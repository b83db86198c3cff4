/*
 * One boot configuration entry: a store, property and value, plus a must-exist flag.
 */
namespace RtosSystemConfigurationService.Restore
{
    // ReSharper disable once UnusedType.Global
    internal interface IBcdSetting
    {
        string Store { get; set; }

        string Property { get; set; }

        string Value { get; set; }

        bool MustExist { get; set; }
    }
}
