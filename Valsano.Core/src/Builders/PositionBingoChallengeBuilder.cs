/*
 * Builds a 100-slot bingo card from finish positions, keyed by position modulo 100, so 14 and 114
 * both fill slot 14 and 100 fills slot 00.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class PositionBingoChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Position Bingo";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        // Only Valsanos are used, not volunteer entries. GroupBy keeps source order inside each
        // group, and the dictionary lets each slot from 0 to 99 be looked up directly.
        var groups = challengeData.Valsanos
            .GroupBy(x => x.OverallPosition % 100)
            .ToDictionary(x => x.Key, x => x);
        var date = DateTime.MinValue;
        foreach (var i in Enumerable.Range(0, 100))
        {
            var item = new ValsanoChallengeItem { Left = i.ToString("D2") };
            if (groups.TryGetValue(i, out var group))
            {
                var items2 = group.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
                item.Centre = string.Join("\n", items2);
                item.ItemCount = items2.Count;
                // Only the first event of each group sets the date and gets the achievement. The
                // date ends as the latest of these first-in-group dates.
                date = group.First().EventDate > date ? group.First().EventDate : date;
                group.First().AddAchievement(new Achievement { Name = Name, Value = i.ToString("D2") });
            }
            items.Add(item);
        }

        return new()
        {
            Items = items,
            Id = "F7719BF4-52B2-4C52-868E-E80ABB8525ED",
            Name = Name,
            Description = "Get all the finish positions from 00 to 99, e.g you can get 14 from position 14 and 114 etc",
            CompletionDate = date,
            CanRepeat = true
        };
    }
}
