/*
 * Builds a twelve-slot challenge with one slot per calendar month. Each slot is filled from the
 * first event dated in that month of any year, and that event receives an achievement labelled
 * with the month.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    public class MonthlyChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Monthly";

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            var items = new List<ValsanoChallengeItem>();

            // Grouping uses the month number alone, so a January in one year and a January in
            // another fill the same slot.
            var events = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventDate.Month).ToList();

            foreach (int month in Enumerable.Range(1, 12))
            {
                // Year 1 only serves to build a date whose abbreviated month name labels the slot.
                var item = new ValsanoChallengeItem { Left = new DateTime(1, month, 1).ToString("MMM") };

                var evt = events.FirstOrDefault(x => x.Key == month);
                
                if (evt != null)
                {
                    item.Centre = $"{evt.First().EventShortName}\n{evt.First().EventDate:dd MMM yyyy}";

                    evt.First().AddAchievement(new Achievement { Name = Name, Value = new DateTime(1, month, 1).ToString("MMM") });
                }

                items.Add(item);
            }

            return new ValsanoChallenge
            {
                Items = items,
                Id = "162FE39A-10AB-40BA-A735-765A008187C5",
                Name = Name,
                Description = "Attend a valsano in every month of the year",
                CompletionDate = events.Count == 12 ? events.Last().First().EventDate : DateTime.MinValue
            };
        }
    }
}
