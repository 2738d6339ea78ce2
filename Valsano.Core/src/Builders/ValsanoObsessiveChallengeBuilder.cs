/*
 * Builds three slots, for 30, 40 and 50 events in one calendar year, counting volunteer entries
 * too. Events are grouped by year in ascending order. Each slot lists the year and date of the
 * threshold-reaching event for every qualifying year, and only the earliest qualifying year earns
 * the achievement.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class ValsanoObsessiveChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Valsano Obsessive";
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        // Within each year, events keep their order from ValsanosAndVolunteers, so the Nth event
        // below is the Nth in that order.
        var yearGroup = challengeData.ValsanosAndVolunteers
                                                .GroupBy(x => x.EventDate.Year)
                                                .OrderBy(x => x.Key)
                                                .Select(x => x.ToList())
                                                .ToList();

        // A year with 45 events qualifies here and for 40, but not for 50. ItemCount is the number
        // of qualifying years.
        var valsano30 = yearGroup.Where(x => x.Count >= 30).ToList();
        var item30 = new ValsanoChallengeItem { Left = "30" };
        if (valsano30.Count > 0)
        {
            var centre30 = valsano30.Select(x =>
            {
                // Take(30).Last() is the 30th event of the year, the one that reaches the
                // threshold.
                var temp = x.Take(30).Last();
                return $"{temp.EventDate.Year}\n{temp.EventDate:dd MMM yyyy}";
            }).ToList();
            item30.Centre = string.Join("\n", centre30);
            item30.ItemCount = centre30.Count;
            // valsano30[0] is the earliest qualifying year because the groups were ordered by
            // year.
            valsano30[0].Take(30).Last().AddAchievement(new Achievement { Name = Name, Value = "30" });
        }
        items.Add(item30);

        var valsano40 = yearGroup.Where(x => x.Count >= 40).ToList();
        var item40 = new ValsanoChallengeItem { Left = "40" };
        if (valsano40.Count > 0)
        {
            var centre40 = valsano40.Select(x =>
            {
                var temp = x.Take(40).Last();
                return $"{temp.EventDate.Year}\n{temp.EventDate:dd MMM yyyy}";
            }).ToList();
            item40.Centre = string.Join("\n", centre40);
            item40.ItemCount = centre40.Count;
            valsano40[0].Take(40).Last().AddAchievement(new Achievement { Name = Name, Value = "40" });
        }
        items.Add(item40);

        var valsano50 = yearGroup.Where(x => x.Count >= 50).ToList();
        var item50 = new ValsanoChallengeItem { Left = "50" };
        if (valsano50.Count > 0)
        {
            var centre50 = valsano50.Select(x =>
            {
                var temp = x.Take(50).Last();
                return $"{temp.EventDate.Year}\n{temp.EventDate:dd MMM yyyy}";
            }).ToList();
            item50.Centre = string.Join("\n", centre50);
            item50.ItemCount = centre50.Count;
            valsano50[0].Take(50).Last().AddAchievement(new Achievement { Name = Name, Value = "50" });
        }
        items.Add(item50);

        // Completion uses only the 50 tier. ElementAt(49) is the 50th event of the earliest year
        // with 50 or more, and DateTime.MinValue is used when no year has 50 or more.
        return new()
        {
            Items = items,
            Id = "6F8F066C-5742-4F54-88AA-5B43FF47987A",
            Name = Name,
            Description = "Attend 30, 40 or 50 plus valsanos in 1 calendar year",
            CompletionDate = valsano50.Count > 0 ? valsano50[0].ElementAt(49).EventDate : DateTime.MinValue,
            CanRepeat = true
        };
    }
}
