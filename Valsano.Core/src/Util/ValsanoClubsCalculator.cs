/*
 * Works out run and volunteer club milestones from a person's run and volunteer histories. The two
 * image methods pick the badge for the highest threshold reached. GetClubs lists every club
 * reached, with the date each was reached. The two HasJoined methods report whether the current
 * count sits exactly on a threshold. The 10 thresholds apply only when isJunior is true, and
 * volunteer counts take the larger of the listed volunteer events and the credit total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valsano.Common;

namespace Valsano.Core.Util
{
    public static class ValsanoClubsCalculator
    {
        /// <summary>
        /// Thresholds are checked from the highest down and the first match wins, so 120 runs gives
        /// the 100 Club badge. Fewer than 25 runs returns null unless the person is junior with at
        /// least 10.
        /// </summary>
        public static Valsano.Common.Image GetValsanoClubRunImage(IList<ValsanonerRecentSummary> allRuns, bool isJunior)
        {
            // Only events of type Valsano are counted here, while GetClubs counts every type
            // except JuniorValsano, so the two can disagree.
            var numRuns = allRuns.Count(x => x.EventType == EventType.Valsano);

            if (numRuns >= 500)
            {
                return new Valsano.Common.Image { Alt = "500 Club", Source = "r500.png" };
            }
            if (numRuns >= 250)
            {
                return new Valsano.Common.Image { Alt = "250 Club", Source = "r250.png" };
            }
            if (numRuns >= 100)
            {
                return new Valsano.Common.Image { Alt = "100 Club", Source = "r100.png" };
            }
            if (numRuns >= 50)
            {
                return new Valsano.Common.Image { Alt = "50 Club", Source = "r50.png" };
            }
            if (numRuns >= 25)
            {
                return new Valsano.Common.Image { Alt = "25 Club", Source = "r25.png" };
            }
            // The 10 Club badge uses 10.png rather than the r-prefixed file name used by the other
            // run badges.
            if (numRuns >= 10 && isJunior)
            {
                return new Valsano.Common.Image { Alt = "10 Club", Source = "10.png" };
            }

            return null;
        }

        /// <summary>
        /// The same highest-first rule applies to volunteer credits, so 30 credits gives v25 and 9
        /// credits gives null.
        /// </summary>
        public static Valsano.Common.Image GetValsanoClubVolunteerImage(int volunteerCredits, bool isJunior)
        {
            if (volunteerCredits >= 500)
            {
                return new Valsano.Common.Image { Alt = "v500 Club", Source = "v500.png" };
            }
            if (volunteerCredits >= 250)
            {
                return new Valsano.Common.Image { Alt = "v250 Club", Source = "v250.png" };
            }
            if (volunteerCredits >= 100)
            {
                return new Valsano.Common.Image { Alt = "v100 Club", Source = "v100.png" };
            }
            if (volunteerCredits >= 50)
            {
                return new Valsano.Common.Image { Alt = "v50 Club", Source = "v50.png" };
            }
            if (volunteerCredits >= 25)
            {
                return new Valsano.Common.Image { Alt = "v25 Club", Source = "v25.png" };
            }
            if (volunteerCredits >= 10 && isJunior)
            {
                return new Valsano.Common.Image { Alt = "v10 Club", Source = "v10.png" };
            }

            return null;
        }

        public static IEnumerable<Milestone> GetClubs(
            IList<ValsanonerRecentSummary> allRuns,
            IList<VolunteerSummary> volunteerSummaries,
            int volunteerCredits,
            bool isJunior)
        {
            var valsanoClubs = new List<Milestone>();

            // Reversing makes index k - 1 the k-th item counted from the end of the list passed
            // in, so valsanos[24] is the 25th run from that end.
            var valsanos = allRuns.Reverse().Where(x => x.EventType != EventType.JuniorValsano).ToList();
            var volunteers = volunteerSummaries.Reverse().ToList();

            var numRuns = valsanos.Count(x => x.EventType != EventType.JuniorValsano);
            // Credits can exceed the listed volunteer events, and the larger count decides which
            // volunteer clubs are reached.
            var numVolunteerRuns = Math.Max(volunteers.Count, volunteerCredits);

            if (numRuns >= 10 && isJunior)
            {
                // Safe to index: numRuns counts a subset of valsanos, so valsanos holds at least
                // numRuns items.
                valsanoClubs.Add(new Milestone { Name = "10 Club", Date = valsanos[9].Date });
            }
            if (numRuns >= 25)
            {
                valsanoClubs.Add(new Milestone { Name = "25 Club", Date = valsanos[24].Date });
            }
            if (numRuns >= 50)
            {
                valsanoClubs.Add(new Milestone { Name = "50 Club", Date = valsanos[49].Date });
            }
            if (numRuns >= 100)
            {
                valsanoClubs.Add(new Milestone { Name = "100 Club", Date = valsanos[99].Date });
            }
            if (numRuns >= 250)
            {
                valsanoClubs.Add(new Milestone { Name = "250 Club", Date = valsanos[249].Date });
            }
            if (numRuns >= 500)
            {
                valsanoClubs.Add(new Milestone { Name = "500 Club", Date = valsanos[499].Date });
            }
            // When a club is reached through credits alone, no volunteer entry exists to date it,
            // so the date falls back to MinValue. For example, 30 credits with 20 entries adds v25
            // dated MinValue.
            if (numVolunteerRuns >= 10 && isJunior)
            {
                valsanoClubs.Add(new Milestone { Name = "v10 Club", Date = volunteers.Count >= 10 ? volunteers[9].EventDate : DateTime.MinValue });
            }
            if (numVolunteerRuns >= 25)
            {
                valsanoClubs.Add(new Milestone { Name = "v25 Club", Date = volunteers.Count >= 25 ? volunteers[24].EventDate : DateTime.MinValue });
            }
            if (numVolunteerRuns >= 50)
            {
                valsanoClubs.Add(new Milestone { Name = "v50 Club", Date = volunteers.Count >= 50 ? volunteers[49].EventDate : DateTime.MinValue });
            }
            if (numVolunteerRuns >= 100)
            {
                valsanoClubs.Add(new Milestone { Name = "v100 Club", Date = volunteers.Count >= 100 ? volunteers[99].EventDate : DateTime.MinValue });
            }
            if (numVolunteerRuns >= 250)
            {
                valsanoClubs.Add(new Milestone { Name = "v250 Club", Date = volunteers.Count >= 250 ? volunteers[249].EventDate : DateTime.MinValue });
            }
            if (numVolunteerRuns >= 500)
            {
                valsanoClubs.Add(new Milestone { Name = "v500 Club", Date = volunteers.Count >= 500 ? volunteers[499].EventDate : DateTime.MinValue });
            }

            // Run clubs come first in ascending order, followed by volunteer clubs.
            return valsanoClubs;
        }

        /// <summary>
        /// Returns true only when the count of Valsano-type runs equals a threshold exactly, so 100
        /// runs gives true and 101 gives false. This count matches GetValsanoClubRunImage, not
        /// GetClubs.
        /// </summary>
        public static bool HasJoinedNewRunClub(IList<ValsanonerRecentSummary> allRuns, bool isJunior)
        {
            var numRuns = allRuns.Count(x => x.EventType == EventType.Valsano);

            return numRuns == 500
                || numRuns == 250
                || numRuns == 100
                || numRuns == 50
                || numRuns == 25
                || (numRuns == 10 && isJunior);
        }

        public static bool HasJoinedNewVolunteerClub(IList<VolunteerSummary> volunteerSummaries, int volunteerCredits, bool isJunior)
        {
            // Uses the same larger-of rule as GetClubs, so 8 events with 25 credits counts as 25
            // and returns true.
            var numRuns = Math.Max(volunteerSummaries.Count, volunteerCredits);

            return numRuns == 500
                || numRuns == 250
                || numRuns == 100
                || numRuns == 50
                || numRuns == 25
                || (numRuns == 10 && isJunior);
        }
    }
}
