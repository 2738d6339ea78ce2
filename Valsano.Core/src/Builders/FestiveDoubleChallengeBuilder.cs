/*
 * Pairs each Christmas Day event with a New Year's Day event from the following year and shows the
 * pairs as two parallel lists under the slots CD and NY. The New Year's entry of the first pair
 * found receives the achievement and supplies the completion date. With no pair, both slots stay
 * empty and the date stays DateTime.MinValue.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class FestiveDoubleChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Festive Double";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        var christmasValsanos = challengeData.ValsanosAndVolunteers.Where(x => x.EventDate is { Month: 12, Day: 25 });

        var newYear = challengeData.ValsanosAndVolunteers.Where(x => x.EventDate is { Month: 1, Day: 1 });

        DateTime challengeDate = DateTime.MinValue;

        ValsanoChallengeItem christmasDayItem = new() { Left = "CD" };
        ValsanoChallengeItem newYearDayItem = new() { Left = "NY" };

        List<ChallengeEvent> chrissyValsanos = [];
        List<ChallengeEvent> newYearValsanos = [];

        // Only the first New Year's entry of year Y+1 is taken per Christmas entry of year Y, e.g.
        // 25/12/2021 pairs with 01/01/2022; two Christmas entries in one year would each pair with
        // that same New Year's entry.
        foreach (var christmasValsano in christmasValsanos)
        {
            var valsano = newYear.FirstOrDefault(x => x.EventDate.Year == christmasValsano.EventDate.Year + 1);
            if (valsano != null)
            {
                chrissyValsanos.Add(christmasValsano);
                newYearValsanos.Add(valsano);
            }
        }

        // The two lists grow together, so checking one count covers both and index 0 exists in
        // each.
        if (chrissyValsanos.Count > 0)
        {
            var christmasValsanoList = chrissyValsanos.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
            christmasDayItem.Centre = string.Join("\n", christmasValsanoList);
            christmasDayItem.ItemCount = christmasValsanoList.Count;

            var newYearList = newYearValsanos.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
            newYearDayItem.Centre = string.Join("\n", newYearList);
            newYearDayItem.ItemCount = newYearList.Count;

            challengeDate = newYearValsanos[0].EventDate;
            newYearValsanos[0].AddAchievement(new Achievement { Name = Name });
        }

        items.Add(christmasDayItem);
        items.Add(newYearDayItem);

        return new ValsanoChallenge
        {
            Items = items,
            Id = "5E412F9C-27E7-46A9-9940-D36DC414329A",
            Name = Name,
            Description = "Attend a valsano on Christmas and New Years Day in the same season. e.g 25/12/2021 & 01/01/2022",
            CompletionDate = challengeDate,
            CanRepeat = true
        };
    }
}
