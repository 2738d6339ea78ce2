/*
 * Builds a 100-slot checklist of distinct locations by grouping events by short name. Slot N shows
 * the first entry of the Nth group with its date, and that entry is tagged with an achievement
 * valued N. The completion date is the 100th group's first-entry date, or DateTime.MinValue when
 * fewer than 100 locations exist.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class CowellClubChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Cowell Club";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        // GroupBy keeps groups in order of each name's first appearance, so slot order follows
        // input order.
        var valsanos = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventShortName).ToList();

        foreach (var number in Enumerable.Range(1, 100))
        {
            ValsanoChallengeItem item = new()
            {
                Left = number.ToString("D2"),
            };

            if (valsanos.Count >= number)
            {
                item.Centre = $"{valsanos[number - 1].First().EventShortName}\n{valsanos[number - 1].First().EventDate:dd MMM yyyy}";

                valsanos[number - 1].First().AddAchievement(new Achievement { Name = Name, Value = number.ToString() });
            }
            items.Add(item);
        }

        return new ValsanoChallenge
        {
            Items = items,
            Id = "2E280B27-0123-4BAC-9376-CE5D5659E458",
            Name = Name,
            Description = "Attend 100 different valsano locations. Named after the first valsanoner to complete it",
            CompletionDate = valsanos.Count >= 100 ? valsanos[99].First().EventDate : DateTime.MinValue
        };
    }
}
