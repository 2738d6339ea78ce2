/*
 * Builds a 60-slot bingo card from the seconds part of Valsano finish times, one slot for each
 * value from 00 to 59.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class StopwatchBingoChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Stopwatch Bingo";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        // TotalSeconds is a double, so the keys are doubles and each int slot number is widened
        // for the lookup. A time of 20:34 is 1234 seconds, and 1234 % 60 = 34, so it fills slot
        // 34.
        var groups = challengeData.Valsanos
            .GroupBy(x => x.Time.TotalSeconds % 60)
            .ToDictionary(x => x.Key, x => x);
        var date = DateTime.MinValue;
        foreach (var i in Enumerable.Range(0, 60))
        {
            var item = new ValsanoChallengeItem { Left = i.ToString("D2") };
            if (groups.TryGetValue(i, out var group))
            {
                var items2 = group.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
                item.Centre = string.Join("\n", items2);
                item.ItemCount = items2.Count;
                // Only the first event in each group sets the date and gets the achievement.
                date = group.First().EventDate > date ? group.First().EventDate : date;
                group.First().AddAchievement(new Achievement { Name = Name, Value = i.ToString("D2") });
            }
            items.Add(item);
        }

        return new()
        {
            Items = items,
            Id = "958CD41E-984A-4FE2-814A-A2EAC96C131F",
            Name = Name,
            Description = "Get all the seconds from 00 to 59 in your valsano finish times",
            CompletionDate = date,
            CanRepeat = true
        };
    }
}
