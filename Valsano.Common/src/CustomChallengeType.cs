/*
 * Custom challenge modes, numbered explicitly from 0 to 12, with Search set apart at 9999 beyond
 * that run.
 */
namespace Valsano.Common
{
    public enum CustomChallengeType
    {
        SpecificValsanos = 0,
        StartsWith = 1,
        Contains = 2,
        EventNumbers = 3,
        Dates = 4,
        SpecificValsanosContains = 5,
        SpecificValsanosStartsWith = 6,
        Regions = 7,
        ValsanoPerRegion = 8,
        FasterThan = 9,
        ExactTimes = 10,
        Custom = 11,
        CustomAll = 12,
        Search = 9999
    }
}
