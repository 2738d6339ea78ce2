/*
 * Builds a seven-slot challenge with one slot per entry in a fixed letter array. Each slot is
 * filled by a distinct event whose short name starts with that letter, and each matched event
 * receives an achievement naming the letter.
 */
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    public class ValsanoChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Valsano";

        /// <summary>
        /// R appears twice. Because used event names are skipped, the two R slots need two
        /// different events starting with R.
        /// </summary>
        private readonly string[] _letters = new[] { "P", "A", "R", "K", "R", "U", "N" };

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            var items = new List<ValsanoChallengeItem>();

            // Events are deduplicated by short name, then grouped by first character using the
            // same comparer as the lookup below. Events keep input order within a group, so the
            // earliest listed unused event wins each slot.
            var all = challengeData.ValsanosAndVolunteers
                .DistinctBy(x => x.EventShortName)
                .GroupBy(x => x.EventShortName.Substring(0, 1), new StringIgnoreNonSpaceAndCaseComparer())
                .ToDictionary(x => x.Key, y => y.ToList(), new StringIgnoreNonSpaceAndCaseComparer());

            var used = new HashSet<string>();

            DateTime itemMax = DateTime.MinValue;

            foreach (string letter in _letters)
            {
                var item = new ValsanoChallengeItem { Left = letter, ItemType = ChallengeItemType.NameStartsWith, Value = letter };

                if (all.TryGetValue(letter, out var events))
                {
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


            // CompletionDate is the latest date among matched events, even if some letters are
            // unmatched. It is MinValue when nothing matched.
            return new ValsanoChallenge
            {
                Items = items,
                Id = "91A400DF-D8A0-4099-842E-D8177E10558B",
                Name = Name,
                Description = $"Attend a valsano starting with every letter of the word valsano",
                CompletionDate = itemMax
            };
        }
    }
}
