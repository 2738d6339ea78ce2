/*
 * Builds the fixed Alphabeteer challenge by bucketing the user's attended events on the first
 * character of their short name, then walking a fixed letter list to produce one item per letter.
 * A letter with events gets its distinct event names and dates, a count, and an achievement on the
 * first event of its bucket. The challenge completion date is the latest of those first-event
 * dates.
 */
using Microsoft.AppCenter.Crashes;
using Valsano.Common;
using Valsano.Common.Comparers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    // Implementation of IValsanoChallengeBuilder for "Alphabeteer" challenge
    public class AlphabeteerChallengeBuilder : IValsanoChallengeBuilder
    {
        /// <summary>
        /// X is absent, so 25 items are produced, matching the description text.
        /// </summary>
        private readonly string[] _letters = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "Y", "Z" };
        private const string Name = "Alphabeteer";

        // Builds a “Alphabeteer” challenge from the supplied challenge data.
        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            List<ValsanoChallengeItem> items = [];

            // Keys are the first character of EventShortName, and
            // StringIgnoreNonSpaceAndCaseComparer is used both when grouping and when letters are
            // looked up; an empty short name makes Substring throw.
            Dictionary<string, List<ChallengeEvent>> groupedValsanos = challengeData.ValsanosAndVolunteers
                .GroupBy(x => { return x.EventShortName.Substring(0, 1); }, new StringIgnoreNonSpaceAndCaseComparer())
                .ToDictionary(x => { return x.Key; }, y => { return y.ToList(); }, new StringIgnoreNonSpaceAndCaseComparer());

            // MinValue stays as the completion date when no letter matches.
            DateTime challengeCompleted = DateTime.MinValue;
            foreach (var letter in _letters)
            {
                ValsanoChallengeItem challengeItem = new()
                {
                    Left = letter,
                    ItemType = ChallengeItemType.NameStartsWith,
                    Value = letter
                };
                if (groupedValsanos.TryGetValue(letter, out var valsanos))
                {
                    // DistinctBy keeps the first event per short name, so three visits to one
                    // event give one line and an ItemCount of 1.
                    var eventNames = valsanos.DistinctBy(x => { return x.EventShortName; }).Select(x => { return $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}"; }).ToList();
                    challengeItem.Centre = string.Join("\n", eventNames);
                    challengeItem.ItemCount = eventNames.Count;

                    // valsanos[0] is the first event of the bucket in source order, and the
                    // running maximum keeps the latest of these across all letters.
                    challengeCompleted = valsanos[0].EventDate > challengeCompleted ? valsanos[0].EventDate : challengeCompleted;

                    valsanos[0].AddAchievement(new Achievement()
                    {
                        Name = Name,
                        Value = letter
                    });
                }

                items.Add(challengeItem);
            }

            return new ValsanoChallenge()
            {
                Items = items,
                Id = "20638536-81D1-43F0-98A4-EC66DAD0C3CE",
                Name = Name,
                Description = "Attend a valsano starting with every letter of the alphabet except x",
                CompletionDate = challengeCompleted,
                CanRepeat = true
            };
        }
    }
}
