/*
 * Builds a five-row challenge from a member's events by matching each fixed letter to an event
 * whose short name starts with it, ignoring case and non-spacing marks. Events are deduplicated by
 * short name, grouped by initial, and taken in list order, while a set of full event names stops
 * one event filling two rows. Each match writes the short name and date into the row, tags the
 * event with an achievement and moves the completion date forward. Rows without a match get no
 * Centre text.
 */
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    /// <summary>
    /// Five rows for E, I, E, I, O; each repeated letter must be met by a separate event.
    /// </summary>
    public class OldMacDonaldChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Old MacDonald";

        private readonly string[] _letters = new[] { "E", "I", "E", "I", "O" };

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            var items = new List<ValsanoChallengeItem>();

            // Events are deduplicated by short name and keyed by first character, ignoring case
            // and non-spacing marks.
            var all = challengeData.ValsanosAndVolunteers
                                   .DistinctBy(x => x.EventShortName)
                                   .GroupBy(x => x.EventShortName.Substring(0, 1), new StringIgnoreNonSpaceAndCaseComparer())
                                   .ToDictionary(x => x.Key, y => y.ToList(), new StringIgnoreNonSpaceAndCaseComparer());

            var used = new HashSet<string>();

            // Stays DateTime.MinValue when no letter matches; any matched date replaces it.
            DateTime itemMax = DateTime.MinValue;

            foreach (string letter in _letters)
            {
                var item = new ValsanoChallengeItem { Left = letter, ItemType = ChallengeItemType.NameStartsWith, Value = letter };

                if (all.TryGetValue(letter, out var events))
                {
                    // With only one E event, the first E row takes it and the second E row finds
                    // none, so it is left unmatched.
                    var evt = events.FirstOrDefault(x => !used.Contains(x.EventName));

                    if (evt != null)
                    {
                        item.Centre = $"{evt.EventShortName}\n{evt.EventDate:dd MMM yyyy}";

                        itemMax = evt.EventDate > itemMax ? evt.EventDate : itemMax;

                        used.Add(evt.EventName);

                        evt.AddAchievement(new Achievement { Name = Name, Value = letter });
                    }
                }

                items.Add(item);
            }


            return new ValsanoChallenge
            {
                Items = items,
                Id = "EC7A9DD0-DC8A-4642-B8EB-93BE3A8979BE",
                Name = Name,
                Description = $"Attend a valsano starting with every letter mentioned in the Old MacDonald song",
                CompletionDate = itemMax
            };
        }
    }
}
