/*
 * Builds the Staying Alive challenge of six slots: three for distinct event names starting with B,
 * then three for distinct names starting with G. Each pass tags its matches with an achievement
 * whose value is the letter. One shared date tracks the latest match across both passes.
 */
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class StayingAliveChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Staying Alive";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        var caseInsensitiveComparer = new StringIgnoreNonSpaceAndCaseComparer();

        //allow for volunteers as well as valsano events
        List<ChallengeEvent> Bees = challengeData.ValsanosAndVolunteers
            .Where(x => caseInsensitiveComparer.Equals(x.EventShortName.Substring(0, 1), "B"))
            .DistinctBy(x => x.EventShortName)
            .Take(3)
            .ToList();

        // Declared before both loops so the G pass continues the maximum from the B pass. It stays
        // DateTime.MinValue when no event matches.
        var date = DateTime.MinValue;
        for (var i = 0; i < 3; i++)
        {
            var bee = new ValsanoChallengeItem { Left = "B", ItemType = ChallengeItemType.NameStartsWith, Value = "B" };
            // Unmatched slots are still added without a Centre, which keeps exactly three B items
            // ahead of the G items.
            if (Bees.Count > i)
            {
                bee.Centre = $"{Bees[i].EventShortName}\n{Bees[i].EventDate:dd MMM yyyy}";
                date = Bees[i].EventDate > date ? Bees[i].EventDate : date;
                Bees[i].AddAchievement(new Achievement { Name = Name, Value = "B" });
            }
            items.Add(bee);
        }

        // Follows the same rules as the B query: the first event per short name, capped at three.
        List<ChallengeEvent> Gees = challengeData.ValsanosAndVolunteers
            .Where(x => caseInsensitiveComparer.Equals(x.EventShortName.Substring(0, 1), "G"))
            .DistinctBy(x => x.EventShortName)
            .Take(3)
            .ToList();

        for (var i = 0; i < 3; i++)
        {
            var gee = new ValsanoChallengeItem() { Left = "G", ItemType = ChallengeItemType.NameStartsWith, Value = "G" };
            if (Gees.Count > i)
            {
                gee.Centre = $"{Gees[i].EventShortName}\n{Gees[i].EventDate:dd MMM yyyy}";
                date = Gees[i].EventDate > date ? Gees[i].EventDate : date;
                Gees[i].AddAchievement(new Achievement { Name = Name, Value = "G" });
            }
            items.Add(gee);
        }

        return new()
        {
            Items = items,
            Id = "E8341CCB-B918-49EB-B9BA-328A7FE53981",
            Name = Name,
            Description = "Attend 3 Bees and 3 Gees",
            CompletionDate = date
        };
    }
}
