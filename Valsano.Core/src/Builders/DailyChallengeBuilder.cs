/*
 * Groups events by weekday and fills seven slots from Monday to Sunday. Each filled slot shows the
 * first entry for that weekday in input order and tags it with an achievement whose value is the
 * day abbreviation. The completion date is the latest of those first-entry dates, or
 * DateTime.MinValue when nothing matched.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class DailyChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Daily";

    /// <summary>
    /// Fixes a Monday-first order for the slots; DayOfWeek numbers Sunday as zero, so iterating the
    /// enum would put Sunday first.
    /// </summary>
    private readonly List<KeyValuePair<string, DayOfWeek>> _days =
    [
        new KeyValuePair<string, DayOfWeek>("Mon", DayOfWeek.Monday),
        new KeyValuePair<string, DayOfWeek>("Tue", DayOfWeek.Tuesday),
        new KeyValuePair<string, DayOfWeek>("Wed", DayOfWeek.Wednesday),
        new KeyValuePair<string, DayOfWeek>("Thu", DayOfWeek.Thursday),
        new KeyValuePair<string, DayOfWeek>("Fri", DayOfWeek.Friday),
        new KeyValuePair<string, DayOfWeek>("Sat", DayOfWeek.Saturday),
        new KeyValuePair<string, DayOfWeek>("Sun", DayOfWeek.Sunday),
    ];

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        var valsanos = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventDate.DayOfWeek).ToList();

        DateTime challengeDate = DateTime.MinValue;
        foreach (var day in _days)
        {
            ValsanoChallengeItem item = new()
            {
                Left = day.Key,
            };

            // Null when no event fell on this weekday, which leaves the slot without centre text.
            var valsano = valsanos.FirstOrDefault(x => x.Key == day.Value);

            if (valsano != null)
            {
                item.Centre = $"{valsano.First().EventShortName}\n{valsano.First().EventDate:dd MMM yyyy}";
                // Running maximum: with first entries dated Mon 3 Jan and Sun 9 Jan the result is
                // 9 Jan, whatever order the days are visited in.
                challengeDate = valsano.First().EventDate > challengeDate ? valsano.First().EventDate : challengeDate;
                valsano.First().AddAchievement(new Achievement { Name = Name, Value = day.Key.ToString() });
            }
            items.Add(item);
        }

        return new ValsanoChallenge
        {
            Items = items,
            Id = "D84AAF00-8AF7-43B1-9646-230E7991C45C",
            Name = Name,
            Description = "Attend a valsano on every day of the week",
            CompletionDate = challengeDate
        };
    }
}
