/*
 * Builds a volunteering challenge from a person's detailed volunteer history. It groups the
 * volunteer entries by calendar year and finds the earliest year with at least 10, 20 and 30 of
 * them. Each threshold becomes one item, and the item's centre text is either that year or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Common;

namespace Valsano.Core.Builders
{
    public class VolunteerObsessiveChallengeBuilder: IValsanoChallengeBuilder
    {
        public ValsanoChallenge Build(IList<ValsanonerRecentSummary> valsanos, ValsanonerDetailed valsanonerDetailed)
        {
            List<ValsanoChallengeItem> items = new List<ValsanoChallengeItem>();

            // Years are sorted ascending, so FirstOrDefault below picks the earliest qualifying
            // year. Reverse() fixes the order of entries inside each year's group.
            List<IGrouping<int, VolunteerSummary>> stats = valsanonerDetailed.VolunteerSummariesDetailed.Reverse().GroupBy(x => x.EventDate.Year).OrderBy(x => x.Key).ToList();

            // If no year has at least 10 entries, the null-conditional yields null, so Centre
            // becomes an empty string.
            items.Add(new ValsanoChallengeItem() { Left = "10+", Centre = stats.FirstOrDefault(x => x.Count() >= 10)?.Key.ToString() ?? string.Empty });
            items.Add(new ValsanoChallengeItem() { Left = "20+", Centre = stats.FirstOrDefault(x => x.Count() >= 20)?.Key.ToString() ?? string.Empty });

            IGrouping<int, VolunteerSummary> thirtyPlus = stats.FirstOrDefault(x => x.Count() >= 30);
            items.Add(new ValsanoChallengeItem() { Left = "30+", Centre = thirtyPlus?.Key.ToString() ?? string.Empty });

            // CompletionDate is the 30th entry, in reversed input order, of the earliest 30+ year.
            // It is DateTime.MinValue when no year reaches 30.
            return new ValsanoChallenge()
            {
                Items = items,
                ChallengeType = ValsanoChallengeType.VolunteerObsessive,
                Name = "Volunteer Obsessive",
                Description = "Volunteer at 10, 20 or 30 plus valsanos in 1 calendar year",
                Progress = $"{items.Count(x => x.IsComplete)} of 3 challenges",
                CompletionDate = thirtyPlus == null ? DateTime.MinValue : thirtyPlus.ElementAt(29).EventDate
            };
        }
    }
}
