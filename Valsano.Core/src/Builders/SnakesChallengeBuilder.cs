/*
 * Builds the Snakes challenge: ten slots, each filled by a distinct event name starting with S.
 * Volunteer entries count as well as Valsanos.
 */
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class SnakesChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Snakes";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        var caseInsensitiveComparer = new StringIgnoreNonSpaceAndCaseComparer();

        // DistinctBy keeps the first event per short name, so one venue fills at most one slot.
        // Take(10) matches the slot count.
        List<ChallengeEvent> greaters = challengeData.ValsanosAndVolunteers
            .Where(x => caseInsensitiveComparer.Equals(x.EventShortName.Substring(0, 1), "S"))
            .DistinctBy(x => x.EventShortName)
            .Take(10)
            .ToList();

        // Ends as the latest date among matched events, or DateTime.MinValue when none match. It
        // is set even if fewer than ten slots fill.
        var date = DateTime.MinValue;
        for (var i = 0; i < 10; i++)
        {
            var gap = new ValsanoChallengeItem() { Left = "S", ItemType = ChallengeItemType.NameStartsWith, Value = "S" };
            if (greaters.Count > i)
            {
                gap.Centre = $"{greaters[i].EventShortName}\n{greaters[i].EventDate:dd MMM yyyy}";
                date = greaters[i].EventDate > date ? greaters[i].EventDate : date;
                greaters[i].AddAchievement(new Achievement { Name = Name, Value = "S" });
            }
            items.Add(gap);
        }

        return new()
        {
            Items = items,
            Id = "1313554A-E1B4-4C70-8606-C63E6D25AB15",
            Name = Name,
            Description = "Slither to 10 valsanos beginning with the letter s",
            CompletionDate = date
        };
    }
}
