/*
 * Builds one slot per calendar day, ignoring the year, and fills it with every event held on that
 * month and day. The first entry for each day in input order gets an achievement and feeds a
 * running maximum that becomes the completion date.
 */
using Valsano.Common;
using Valsano.Core.Models;
using System;

namespace Valsano.Core.Builders;

public class DateBingoChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Date Bingo";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        // 2020 is a leap year, so the loop covers all 366 days including 29 February.
        var startDate = new DateTime(2020, 1, 1);
        var endDate = new DateTime(2020, 12, 31);

        // The key packs month and day into one integer: 14 March becomes 3*100+14 = 314, so events
        // from any year on that day share a key.
        var dictionary = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventDate.Month * 100 + x.EventDate.Day).ToDictionary(x => x.Key, y => y.ToList());

        DateTime challengeDate = DateTime.MinValue;
        for (; startDate <= endDate; startDate = startDate.AddDays(1))
        {
            ValsanoChallengeItem item = new()
            {
                Left = startDate.ToString("dd/MM")
            };

            int monthDay = startDate.Month * 100 + startDate.Day;

            if (dictionary.TryGetValue(monthDay, out var valsanos))
            {
                var valsanosList = valsanos.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
                item.Centre = string.Join("\n", valsanosList);
                item.ItemCount = valsanosList.Count;
                challengeDate = valsanos[0].EventDate > challengeDate ? valsanos[0].EventDate : challengeDate;
                valsanos[0].AddAchievement(new Achievement { Name = Name, Value = startDate.ToString("dd/MM") });
            }
            items.Add(item);
        }

        return new ValsanoChallenge
        {
            Items = items,
            Id = "AF2F7D3A-1A04-4A95-B79D-B242174C3C30",
            Name = Name,
            Description = "Attend a valsano on every day of the year",
            CompletionDate = challengeDate,
            CanRepeat = true
        };
    }
}
