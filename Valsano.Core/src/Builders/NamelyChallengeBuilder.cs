/*
 * Builds one slot per letter of the profile name after stripping everything but A–Z and
 * uppercasing. Each slot is filled with a distinct event whose short name starts with that letter.
 * Events are deduplicated by short name and indexed by first character, and a set of used event
 * names makes repeated letters claim different events.
 */
using System.Text.RegularExpressions;
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    public class NamelyChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Namely";

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            var items = new List<ValsanoChallengeItem>();

            // For example, "Anne-Marie" becomes ANNEMARIE. A name with no A–Z letters falls back
            // to a fixed placeholder.
            string name = Regex.Replace(challengeData.Profile.Name, "[^a-zA-Z]", string.Empty).ToUpper();

            if (string.IsNullOrEmpty(name))
            {
                name = "NONAMEJANE";
            }
            
            var letters = name.Select(x => x.ToString()).ToList();

            var all = challengeData.ValsanosAndVolunteers
                .DistinctBy(x => x.EventShortName)
                .GroupBy(x => x.EventShortName.Substring(0, 1), new StringIgnoreNonSpaceAndCaseComparer())
                .ToDictionary(x => x.Key, y => y.ToList(), new StringIgnoreNonSpaceAndCaseComparer());

            var used = new HashSet<string>();

            DateTime itemMax = DateTime.MinValue;

            foreach (string letter in letters)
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
                else if (letter == "x" || letter == "X")
                {
                    item.Centre = "N/A";
                }

                items.Add(item);
            }


            // The completion date is the latest matched event date, set even when some letters
            // stay unmatched. It is MinValue only if nothing matched.
            return new ValsanoChallenge
            {
                Items = items,
                Id = "3F05A8D0-ACA1-4524-BC16-FA1B43FD16DC",
                Name = Name,
                Description = $"Attend a valsano starting with every letter of your name",
                CompletionDate = itemMax
            };
        }
    }
}
