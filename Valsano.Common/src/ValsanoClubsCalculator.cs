/*
 * Maps participant totals to club badges and milestones, and tells whether a total is exactly the
 * point where a club is joined. The three image methods test thresholds from highest to lowest and
 * return the first badge reached, or null below the lowest. GetClubs builds new run and volunteer
 * milestone lists on each call. It marks each reached milestone with the date of the qualifying
 * run or volunteer day, and can append one partly reached next milestone per list. The HasJoined
 * methods test for equality, so they return true only at a threshold value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Common
{
    public static class ValsanoClubsCalculator
    {
        /// <summary>
        /// Thresholds are tested from largest to smallest, so the biggest club reached wins: 260
        /// runs returns the 250 badge, not the 100 one. The 10 Club needs isJunior, so a non-junior
        /// with 15 runs gets null.
        /// </summary>
        public static Image GetValsanoClubRunImage(int totalValsanos, bool isJunior)
        {
            if (totalValsanos >= 500)
            {
                return new Image { Alt = "500 Club", Source = "r500.png" };
            }
            else if (totalValsanos >= 250)
            {
                return new Image { Alt = "250 Club", Source = "r250.png" };
            }
            else if (totalValsanos >= 100)
            {
                return new Image { Alt = "100 Club", Source = "r100.png" };
            }
            else if (totalValsanos >= 50)
            {
                return new Image { Alt = "50 Club", Source = "r50.png" };
            }
            else if (totalValsanos >= 25)
            {
                return new Image { Alt = "25 Club", Source = "r25.png" };
            }
            else if (totalValsanos >= 10 && isJunior)
            {
                return new Image { Alt = "10 Club", Source = "r10.png" };
            }

            return null;
        }

        /// <summary>
        /// Uses the junior thresholds 11, 21, 50, 100 and 250 with the j-prefixed images. Totals
        /// below 11 return null.
        /// </summary>
        public static Image GetValsanoJuniorClubRunImage(int totalValsanos)
        {
            if (totalValsanos >= 250)
            {
                return new Image { Alt = "250 Club", Source = "j250.png" };
            }
            else if (totalValsanos >= 100)
            {
                return new Image { Alt = "100 Club", Source = "j100.png" };
            }
            else if (totalValsanos >= 50)
            {
                return new Image { Alt = "50 Club", Source = "j50.png" };
            }
            else if (totalValsanos >= 21)
            {
                return new Image { Alt = "21 Club", Source = "j21.png" };
            }
            else if (totalValsanos >= 11)
            {
                return new Image { Alt = "11 Club", Source = "j11.png" };
            }

            return null;
        }

        /// <summary>
        /// Same descending pattern for volunteer credits, up to 1000. The Alt text uses the same
        /// v-prefixed names as the volunteer milestones in GetClubs.
        /// </summary>
        public static Image GetValsanoClubVolunteerImage(int volunteerCredits, bool isJunior)
        {
            if (volunteerCredits >= 1000)
            {
                return new Image { Alt = "v1000 Club", Source = "v1000.png" };
            }
            else if (volunteerCredits >= 500)
            {
                return new Image { Alt = "v500 Club", Source = "v500.png" };
            }
            else if (volunteerCredits >= 250)
            {
                return new Image { Alt = "v250 Club", Source = "v250.png" };
            }
            else if (volunteerCredits >= 100)
            {
                return new Image { Alt = "v100 Club", Source = "v100.png" };
            }
            else if (volunteerCredits >= 50)
            {
                return new Image { Alt = "v50 Club", Source = "v50.png" };
            }
            else if (volunteerCredits >= 25)
            {
                return new Image { Alt = "v25 Club", Source = "v25.png" };
            }
            else if (volunteerCredits >= 10 && isJunior)
            {
                return new Image { Alt = "v10 Club", Source = "v10.png" };
            }

            return null;
        }

        /// <summary>
        /// Returns run milestones first and then volunteer milestones. Each reached milestone has
        /// Progress 100. If includeNextMilestone is true, the first unreached milestone in each
        /// list is added with partial progress, and the walk of that list stops there.
        /// </summary>
        public static IEnumerable<Milestone> GetClubs(ValsanonerDetailed valsanoner, bool includeNextMilestone)
        {
            // These lists are created on each call, so setting IsUnlocked, Date or Progress on
            // returned items never affects a later call.
            List<Milestone> valsanoClubs = new()
            {
                new Milestone { Name = "10 Club", Target = 10, IsJunior = true },
                new Milestone { Name = "25 Club", Target = 25 },
                new Milestone { Name = "50 Club", Target = 50 },
                new Milestone { Name = "100 Club", Target = 100 },
                new Milestone { Name = "250 Club", Target = 250 },
                new Milestone { Name = "500 Club", Target = 500 },
            };

            List<Milestone> volunteerClubs = new()
            {
                new Milestone { Name = "v10 Club", Target = 10, IsJunior = true },
                new Milestone { Name = "v25 Club", Target = 25 },
                new Milestone { Name = "v50 Club", Target = 50 },
                new Milestone { Name = "v100 Club", Target = 100 },
                new Milestone { Name = "v250 Club", Target = 250 },
                new Milestone { Name = "v500 Club", Target = 500 },
                new Milestone { Name = "v1000 Club", Target = 1000 },
            };

            // AllValsanos is stored newest first, so it is reversed here. That way index Target -
            // 1 is the run that reached the milestone.
            List<ValsanonerRecentSummary> runsOldToNew = valsanoner.AllValsanos.Where(x => x.EventType == EventType.Valsano).Reverse().ToList();
            // Grouping by date makes several volunteer roles on one day count as a single
            // volunteer day.
            Dictionary<DateTime, List<VolunteerSummary>> grouped = valsanoner.VolunteerSummariesDetailed.GroupBy(x => x.Date).ToDictionary(key => key.Key, value => value.ToList());
            // A date is dropped only when its single entry has EventShortName "UNSET" and a
            // Volunteer-type entry exists one or two days earlier. Every other date keeps its
            // first entry. The result is sorted oldest first, so index Target - 1 is the Target-th
            // distinct volunteer date.
            List<VolunteerSummary> volunteersUniqueOldToNew = grouped
                .Where(x => x.Value.Count != 1 || x.Value[0].EventShortName != "UNSET" || (
                        (!grouped.ContainsKey(x.Value[0].Date.AddDays(-1)) || !grouped[x.Value[0].Date.AddDays(-1)].Any(y => y.EventType == EventType.Volunteer)) &&
                        (!grouped.ContainsKey(x.Value[0].Date.AddDays(-2)) || !grouped[x.Value[0].Date.AddDays(-2)].Any(y => y.EventType == EventType.Volunteer))
                    )
                )
                .Select(x => x.Value.First())
                .OrderBy(x => x.Date)
                .ToList();

            List<Milestone> unlocked = new();
            // Holds the target of the last unlocked milestone and is the baseline for the next
            // milestone's progress. It is a double so the progress division below is done in
            // floating point rather than as integer division.
            double currentRun = 0;
            // Non-juniors skip entries flagged IsJunior, so the 10 Club is left out for them.
            // Juniors get every entry.
            foreach (var item in valsanoClubs.Where(x => valsanoner.IsJunior || x.IsJunior == valsanoner.IsJunior))
            {
                if (runsOldToNew.Count >= item.Target)
                {
                    item.IsUnlocked = true;
                    // With 25 runs, index 24 is the 25th run, and its date becomes the date the 25
                    // Club was reached.
                    item.Date = runsOldToNew[item.Target - 1].Date;
                    item.Progress = 100;

                    unlocked.Add(item);
                    currentRun = item.Target;
                    continue;
                }
                else if (!includeNextMilestone)
                {
                    // Without includeNextMilestone, the walk ends at the first unreached club and
                    // adds nothing for it.
                    break;
                }

                item.Current = runsOldToNew.Count;
                // Progress is counted from the previous milestone, not from zero. For example, 60
                // runs after unlocking 50, aiming for 100, gives (60 - 50) / (100 - 50) * 100 =
                // 20. If nothing is unlocked yet, the baseline is 0.
                item.Progress = ((runsOldToNew.Count - currentRun) / (item.Target - currentRun)) * 100;
                unlocked.Add(item);
                break;
            }

            // Resets the baseline so volunteer progress does not start from the last run
            // milestone.
            currentRun = 0;
            foreach (var item in volunteerClubs.Where(x => valsanoner.IsJunior || x.IsJunior == valsanoner.IsJunior))
            {
                // Unlocking is decided by VolunteerCredits, not by the number of distinct
                // volunteer dates, so the two counts can differ.
                if (valsanoner.VolunteerCredits >= item.Target)
                {
                    item.IsUnlocked = true;
                    // When there are fewer distinct dates than the target, the milestone is still
                    // unlocked, but its Date falls back to DateTime.MinValue.
                    item.Date = volunteersUniqueOldToNew.Count >= item.Target ? volunteersUniqueOldToNew[item.Target - 1].Date : DateTime.MinValue;
                    item.Progress = 100;

                    unlocked.Add(item);
                    currentRun = item.Target;
                    continue;
                }
                else if (!includeNextMilestone)
                {
                    break;
                }

                item.Current = valsanoner.VolunteerCredits;
                // Same formula as for runs. For example, 30 credits after v25, aiming for v50,
                // gives (30 - 25) / (50 - 25) * 100 = 20.
                item.Progress = ((valsanoner.VolunteerCredits - currentRun) / (item.Target - currentRun)) * 100;
                unlocked.Add(item);
                break;
            }

            return unlocked;
        }

        /// <summary>
        /// Tests equality rather than greater-or-equal, so 25 returns true but 26 returns false.
        /// The value 10 counts only when isJunior is true.
        /// </summary>
        public static bool HasJoinedNewRunClub(int runCount, bool isJunior)
        {
            return runCount == 500 || runCount == 250 || runCount == 100 || runCount == 50 || runCount == 25 || (runCount == 10 && isJunior);
        }

        /// <summary>
        /// Uses the same thresholds as GetValsanoJuniorClubRunImage, tested for equality.
        /// </summary>
        public static bool HasJoinedNewJuniorRunClub(int runCount)
        {
            return runCount == 250 || runCount == 100 || runCount == 50 || runCount == 21 || runCount == 11;
        }

        /// <summary>
        /// Uses the same thresholds as GetValsanoClubVolunteerImage, with 10 counting only for
        /// juniors.
        /// </summary>
        public static bool HasJoinedNewVolunteerClub(int volunteerCredits, bool isJunior)
        {
            return volunteerCredits == 1000 || volunteerCredits == 500 || volunteerCredits == 250 || volunteerCredits == 100 || volunteerCredits == 50 || volunteerCredits == 25 || (volunteerCredits == 10 && isJunior);
        }
    }
}
