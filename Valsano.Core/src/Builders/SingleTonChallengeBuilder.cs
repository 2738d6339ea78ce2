/*
 * Builds a 100-slot challenge from the one event name visited most often, counting volunteer
 * entries too. Slot i is filled by the i-th visit to that event.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class SingleTonChallengeBuilder : IValsanoChallengeBuilder
{
    const string Name = "Single-Ton";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        //allow for valsano lookup, but count volunteers as well as valsano events
        var mostVisitedEvent = challengeData.ValsanosAndVolunteers
            .GroupBy(x => x.EventShortName)
            .OrderByDescending(x => x.Count())
            .FirstOrDefault();

        // Visits stay in source order. On a tie in count, the stable descending sort keeps the
        // name that appeared first. With 40 visits, slots 1–40 fill and 41–100 stay empty.
        foreach (var i in Enumerable.Range(1, 100))
        {
            var item = new ValsanoChallengeItem { Left = i.ToString() };
            if (mostVisitedEvent is not null && mostVisitedEvent.Count() >= i)
            {
                var pariticipatedEvent = mostVisitedEvent.ElementAt(i - 1);
                item.Centre = $"{pariticipatedEvent.EventShortName}\n{pariticipatedEvent.EventDate:dd MMM yyyy}";
                pariticipatedEvent.AddAchievement(new Achievement { Name = Name, Value = i.ToString() });
            }
            items.Add(item);
        }

        // With no data, the null-conditional comparison is false, so DateTime.MinValue is used.
        // Otherwise the date of the 100th visit is used, once there are 100 visits.
        return new()
        {
            Items = items,
            Id = "CDC9614C-C091-4EEC-B60A-9A0BCF7BDCD6",
            Name = Name,
            Description = "Attend 100 valsanos at the same location",
            CompletionDate = mostVisitedEvent?.Count() >= 100 ? mostVisitedEvent.ElementAt(99).EventDate : DateTime.MinValue
        };
    }
}
