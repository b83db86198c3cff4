/*
 * One boot setting read from XML, with an optional store and a mustexist flag.
 */
namespace RtosSystemConfigurationService.Restore
{
    internal interface IBcdSetting
    {
        string Store { get; set; }
        string Property { get; set; }
        string Value { get; set; }
        bool MustExist { get; set; }
    }
}
