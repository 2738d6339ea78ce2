/*
 * Builds a single repeatable slot listing every finish whose time reads the same reversed, with
 * the time written as total minutes followed by two-digit seconds. The first such finish receives
 * the achievement.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    public class PalindromeChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Palindrome";

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            List<ValsanoChallengeItem> items = new();

            var header = new ValsanoChallengeItem { Left = "01" };

            var evts = challengeData.Valsanos.Where(x =>
            {
                // Minutes are total minutes, so 25:52 gives "2552", a palindrome, while 1:05:01
                // gives "6501", which is not.
                var time = $"{(int)x.Time.TotalMinutes}{x.Time.Seconds:D2}";

                return time.SequenceEqual(time.Reverse());
            });

            // evts is a deferred query, so the filter reruns on each Any, Select and First call
            // that follows.
            if (evts.Any())
            {
                var evtTexts = evts.Select(x => $"{x.EventShortName}\n{TimeParser.FormatTime(x.Time)} | {x.EventDate:dd MMM yyyy}").ToList();

                header.Centre = string.Join("\n", evtTexts);

                // ItemCount records how many finishes were joined into the Centre text.
                header.ItemCount = evtTexts.Count;

                evts.First().AddAchievement(new Achievement { Name = Name, Value = TimeParser.FormatTime(evts.First().Time) });
            }

            items.Add(header);

            return new ValsanoChallenge
            {
                Items = items,
                Id = "310EFA5A-CA08-4297-8CF7-0A53EE90FB72",
                Name = Name,
                Description = "Finish with a palindrome time, e.g 25:52",
                CompletionDate = evts.Any() ? evts.First().EventDate : DateTime.MinValue,
                CanRepeat = true
            };
        }
    }
}
