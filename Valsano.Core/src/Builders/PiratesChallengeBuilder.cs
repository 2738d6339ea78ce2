/*
 * Builds the Pirates challenge: seven slots for distinct event names starting with C, then one
 * slot for the first event starting with R. Matched events get an achievement, and the completion
 * date is the latest matched date.
 */
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class PiratesChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Pirates";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        var caseInsensitiveComparer = new StringIgnoreNonSpaceAndCaseComparer();

        // DistinctBy keeps only the first event for each short name, so repeat visits to one C
        // event fill a single slot. Take(7) caps the list at the slot count.
        List<ChallengeEvent> Cs = challengeData.ValsanosAndVolunteers
            .Where(x => caseInsensitiveComparer.Equals(x.EventShortName.Substring(0, 1), "C"))
            .DistinctBy(x => x.EventShortName)
            .Take(7)
            .ToList();

        // Stays DateTime.MinValue when nothing matches, and it is still set when only some slots
        // fill.
        var date = DateTime.MinValue;
        for (var i = 0; i < 7; i++)
        {
            var item = new ValsanoChallengeItem { Left = "C", ItemType = ChallengeItemType.NameStartsWith, Value = "C" };
            if (Cs.Count > i)
            {
                item.Centre = $"{Cs[i].EventShortName}\n{Cs[i].EventDate:dd MMM yyyy}";
                date = Cs[i].EventDate > date ? Cs[i].EventDate : date;
                Cs[i].AddAchievement(new Achievement { Name = Name, Value = "C" });
            }
            items.Add(item);
        }

        // FirstOrDefault takes the first R event in list order. A null result leaves the R slot
        // without a Centre.
        var R = challengeData.ValsanosAndVolunteers
            .FirstOrDefault(x => caseInsensitiveComparer.Equals(x.EventShortName.Substring(0, 1), "R"));
        var itemR = new ValsanoChallengeItem { Left = "R", ItemType = ChallengeItemType.NameStartsWith, Value = "R" };
        if (R is not null)
        {
            itemR.Centre = $"{R.EventShortName}\n{R.EventDate:dd MMM yyyy}";
            date = R.EventDate > date ? R.EventDate : date;
            R.AddAchievement(new Achievement { Name = Name, Value = "R" });
        }
        items.Add(itemR);

        return new()
        {
            Items = items,
            Id = "F92008CB-E956-4F66-A761-5DBFD14304EF",
            Name = Name,
            Description = "Attend 7 Cs and an R",
            CompletionDate = date,
        };
    }
}
