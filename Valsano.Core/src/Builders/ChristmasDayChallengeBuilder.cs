/*
 * Builds the single-item Christmas Day challenge: every attended event dated 25 December, in any
 * year, is listed in one item, and the first such event receives the achievement and supplies the
 * completion date.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    // Implementation of IValsanoChallengeBuilder for "Christmas Day" challenge
    public class ChristmasDayChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Christmas Day";

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            List<ValsanoChallengeItem> items = [];

            ValsanoChallengeItem xmasItem = new()
            {
                Left = "25/12"
            };
            // This is a deferred query, so Any, Select and First below each re-run the filter over
            // ValsanosAndVolunteers, and all of them see the same source order.
            var xmasEvents = challengeData.ValsanosAndVolunteers.Where(x => { return x.EventDate.Month == 12 && x.EventDate.Day == 25; });
            if (xmasEvents.Any())
            {
                var eventNames = xmasEvents.Select(x => { return $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}"; }).ToList();
                xmasItem.Centre = string.Join("\n", eventNames);
                xmasItem.ItemCount = eventNames.Count;

                xmasEvents.First().AddAchievement(new Achievement()
                {
                    Name = Name
                });
            }

            // The item is added even with no match, leaving Centre and ItemCount at their
            // defaults.
            items.Add(xmasItem);

            return new ValsanoChallenge()
            {
                Items = items,
                Id = "AE692894-AE16-48DC-880B-4064880531D2", // Fixed id for this challenge
                Name = Name,
                Description = "Attend a valsano on the 25th of December",
                CompletionDate = xmasEvents.Any() ? xmasEvents.First().EventDate : DateTime.MinValue,
                CanRepeat = true
            };
        }
    }
}
