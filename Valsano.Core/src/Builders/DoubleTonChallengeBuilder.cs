/*
 * Finds the location with the most events and lays out 200 numbered slots. Slot N shows the Nth
 * event there in input order and tags it with an achievement valued N. The completion date is the
 * 200th event's date, or DateTime.MinValue when the location has fewer.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class DoubleTonChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Double-Ton";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        // Null only when there are no events at all; on a tie OrderByDescending is stable, so the
        // location seen first in the input wins.
        var valsanos = challengeData.ValsanosAndVolunteers
            .GroupBy(x => x.EventShortName).OrderByDescending(x => x.Count()).FirstOrDefault();

        foreach (var number in Enumerable.Range(1, 200))
        {
            ValsanoChallengeItem item = new()
            {
                Left = number.ToString(),
            };

            if (valsanos != null && valsanos.Count() >= number)
            {
                var valsano = valsanos.ElementAt(number - 1);
                item.Centre = $"{valsano.EventShortName}\n{valsano.EventDate:dd MMM yyyy}";
                valsano.AddAchievement(new Achievement { Name = Name, Value = number.ToString() });
            }
            items.Add(item);
        }

        return new ValsanoChallenge
        {
            Items = items,
            Id = "461E52A4-1DAD-47DC-9A9D-726A8EC3114E",
            Name = Name,
            Description = "Attend 200 valsanos at the same location",
            CompletionDate = valsanos != null && valsanos.Count() >= 200 ? valsanos.ElementAt(199).EventDate : DateTime.MinValue
        };
    }
}
