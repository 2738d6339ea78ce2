/*
 * A participant record holding run history, volunteer data and per-event summaries.
 * ActivitiesChanged works out running totals, PB flags, the age category, the junior flags and
 * EventSummaries from AllValsanos. The constructor sets every list property to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Common
{
    /// <summary>
    /// A participant with all their activity. Call ActivitiesChanged after changing AllValsanos to
    /// refresh the derived fields.
    /// </summary>
    public class ValsanonerDetailed
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int HomeEventId { get; set; }
        public bool IsJunior { get; set; }
        public bool IsJuniorValsanoEligible { get; set; }
        public string AgeCategory { get; set; }
        /// <summary>
        /// GetClubs uses this value, not the count of volunteer dates, to decide which volunteer
        /// clubs are unlocked.
        /// </summary>
        public int VolunteerCredits { get; set; }
        public IList<ValsanonerRecentSummary> AllValsanos { get; set; }
        public IList<ValsanonerEventSummary> EventSummaries { get; set; }
        public IList<ValsanonerVolunteerSummary> VolunteerSummaries { get; set; }
        public IList<VolunteerSummary> VolunteerSummariesDetailed { get; set; }
        public IList<FreedomRunSummary> FreedomRunSummaries { get; set; }
        public IList<NotValsanoSummary> NotValsanoSummaries { get; set; }

        public ValsanonerDetailed()
        {
            AllValsanos = new List<ValsanonerRecentSummary>();
            EventSummaries = new List<ValsanonerEventSummary>();
            VolunteerSummaries = new List<ValsanonerVolunteerSummary>();
            FreedomRunSummaries = new List<FreedomRunSummary>();
            NotValsanoSummaries = new List<NotValsanoSummary>();
            VolunteerSummariesDetailed = new List<VolunteerSummary>();
        }

        /// <summary>
        /// AllValsanos is expected newest first. The walk runs from oldest to newest, so running
        /// totals and PBs build up in date order.
        /// </summary>
        public void ActivitiesChanged()
        {
            if (AllValsanos.Any())
            {
                // Keeps separate best times for Valsano and JuniorValsano runs, so a junior time
                // never competes with a Valsano time.
                TimeSpan min = TimeSpan.MaxValue;
                TimeSpan junMin = TimeSpan.MaxValue;
                // Counts down from the last index, the oldest entry, to 0, the newest.
                for (int i = AllValsanos.Count - 1; i >= 0; i--)
                {
                    // With 10 entries, index 9 gets 1 and index 0 gets 10. Every event type is
                    // counted, not only Valsano.
                    AllValsanos[i].TotalRunsToDate = AllValsanos.Count - i;
                    // The test is strictly less than, so equalling an earlier best is not a PB.
                    // The first run of each type is always a PB because the minimum starts at
                    // TimeSpan.MaxValue.
                    if (AllValsanos[i].EventType == EventType.Valsano && AllValsanos[i].Time < min)
                    {
                        AllValsanos[i].PB = true;
                        min = AllValsanos[i].Time;
                    }
                    else if (AllValsanos[i].EventType == EventType.JuniorValsano && AllValsanos[i].Time < junMin)
                    {
                        AllValsanos[i].PB = true;
                        junMin = AllValsanos[i].Time;
                    }
                    else
                    {
                        // Clears the flag on slower runs and on other types, so calling this again
                        // leaves no old PB flags.
                        AllValsanos[i].PB = false;
                    }
                }

                // The first entry is the newest, so the age category and junior flags follow the
                // latest run.
                AgeCategory = AllValsanos.First().AgeCategory;
                IsJunior = AgeHelper.IsJunior(AgeCategory);
                IsJuniorValsanoEligible = AgeHelper.IsJuniorValsanoEligible(AgeCategory);
            }

            // Rebuilt on every call, even when AllValsanos is empty. In that case the result is an
            // empty list.
            EventSummaries = AllValsanos.GroupBy(x => x.EventId).Select(x => new ValsanonerEventSummary
            {
                BestOverallPosition = x.Min(y => y.OverallPosition),
                BestGenderPosition = x.Min(y => y.GenderPosition),
                Name = x.First().Name,
                ShortName = x.First().ShortName,
                Time = x.Min(y => y.Time),
                Runs = x.Count(),
                EventType = x.First().EventType,
                LastVisitedDate = x.Max(y => y.Date)
            }).ToList();
        }
    }
}
