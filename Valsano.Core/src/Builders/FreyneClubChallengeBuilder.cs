/*
 * Groups events by short name in first-appearance order and lays out 250 slots. Slot N shows the
 * Nth group's first entry and tags it with an achievement valued N. The completion date is the
 * 250th group's first-entry date, or DateTime.MinValue when fewer groups exist.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class FreyneClubChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Freyne Club";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        var valsanos = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventShortName).ToList();

        foreach (var number in Enumerable.Range(1, 250))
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
            Id = "E60BBA85-55EF-426C-A7E5-E907B195938C",
            Name = Name,
            Description = "Attend 250 different valsano locations",
            CompletionDate = valsanos.Count >= 250 ? valsanos[249].First().EventDate : DateTime.MinValue
        };
    }
}
