/*
 * Tags each event whose short name contains one of the listed compass-point words, and builds one
 * item per point in the order the dictionary yields them. Each item lists the distinct matching
 * names, each with the date of its first entry, and counts them. The first matching entry per
 * point receives an achievement. The completion date is the latest of those per-point first-entry
 * dates.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class CompassClubChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Compass Club";

    /// <summary>
    /// Matching is by substring, so "nord" also hits any name containing "nordre", and a name
    /// holding both "north" and "west" counts for two points.
    /// </summary>
    private readonly Dictionary<string, string[]> _points = new()
    {
        { "North", ["north", "kita", "noord", "nord", "nordre", "severny", "severnoe"] },
        { "South", ["south", "południe", "zuider", "zuid"] },
        { "East", ["east", "oost"] },
        { "West", ["west"] },
    };

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        IEnumerable<string> allWords = _points.SelectMany(x => x.Value);

        var valsanos = challengeData.ValsanosAndVolunteers
            .Where(x => allWords.Any(y => x.EventShortName.Contains(y, StringComparison.CurrentCultureIgnoreCase)));

        DateTime challengeDate = DateTime.MinValue;
        foreach (var point in _points)
        {
            ValsanoChallengeItem item = new()
            {
                Left = point.Key,
                ItemType = ChallengeItemType.NameContains,
                Value = point.Key
            };

            // This query is deferred and is run again by Any, DistinctBy and each First call
            // below, so every First here returns the first match in input order.
            var pointValsanos = valsanos
                .Where(x => point.Value.Any(y => x.EventShortName.Contains(y, StringComparison.OrdinalIgnoreCase)));

            if (pointValsanos.Any())
            {
                var pointList = pointValsanos
                    .DistinctBy(x => x.EventShortName)
                    .Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}")
                    .ToList();

                item.Centre = string.Join("\n", pointList);
                item.ItemCount = pointList.Count;

                challengeDate = pointValsanos.First().EventDate > challengeDate
                    ? pointValsanos.First().EventDate
                    : challengeDate;
                pointValsanos.First().AddAchievement(new Achievement { Name = Name, Value = point.Key });
            }
            items.Add(item);
        }

        return new ValsanoChallenge
        {
            Items = items,
            Id = "88E54A94-9150-4096-9D23-7729C1D42A84",
            Name = Name,
            Description = "Attend a valsano whose name contains each of the four compass points (north, south, east, west)",
            CompletionDate = challengeDate,
            CanRepeat = true
        };
    }
}
