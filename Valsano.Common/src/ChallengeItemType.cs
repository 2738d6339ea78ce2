/*
 * Kinds of rule a challenge item can test, from name matching through date, time, position, lap,
 * role and region checks. Values start at 1, so a default zero is none of them.
 */
namespace Valsano.Common
{
    public enum ChallengeItemType
    {
        NameStartsWith = 1,
        NameEndsWith = 2,
        NameContains = 3,
        NameIsIn = 4,
        NameEquals = 5,
        DateEquals = 6,
        EventNumberEquals = 7,
        TimeEquals = 8,
        TimeFasterThan = 9,
        InRegion = 10,
        NumberOfLaps = 11,
        VolunteerRole = 12,
        PositionEquals = 13,
        PositionAbove = 14,
        AnyEvent = 15
    }
}
