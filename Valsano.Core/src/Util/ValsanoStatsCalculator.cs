/*
 * Static helpers that compute statistics for a participant from their ValsanonerDetailed record
 * and the choices in ChallengeSettings. Most entry points first merge run entries and volunteer
 * entries with the same filter: junior runs are kept only when allowed, volunteer entries are kept
 * by their junior flag and the matching setting, and entries whose EventShortName is "UNSET" are
 * dropped. GetOrderedCompletedEventNumbers builds the sorted list that CalculateWilsonIndex and
 * CalculateFloatingWilsonIndex expect. The methods share no state.
 */
using Valsano.Common;

namespace Valsano.Core.Util;

public static class ValsanoStatsCalculator
{
    /// <summary>
    /// Returns the largest p for which at least p distinct events were each attended at least p
    /// times. For example, per-event counts 5,3,2,1 give p=1 and then p=2, and stop at i=2 because
    /// only two events reach 3.
    /// </summary>
    public static int CalculatePIndex(ValsanonerDetailed valsanoner, ChallengeSettings challengeSettings)
    {
        int pIndex = 0;

        // A run and a volunteer entry for the same event on the same date collapse into one
        // through DistinctBy, so that day adds only one to the event's count.
        var pCandidates = valsanoner.AllValsanos.Where(x => challengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano).Select(x => new { x.EventId, x.Date })
            .Concat(valsanoner.VolunteerSummariesDetailed.Where(x => ((!x.IsJunior && challengeSettings.Include5kVolunteering) || (x.IsJunior && challengeSettings.IncludeJuniorVolunteering)) && x.EventShortName != "UNSET").Select(x => new { x.EventId, x.Date }))
            .DistinctBy(x => new { x.EventId, x.Date }).GroupBy(x => x.EventId).Select(x => new { Event = x.Key, Count = x.Count() }).OrderByDescending(x => x.Count);

        int candidateCount = pCandidates.Count();
        for (int i = 0; i < candidateCount; i++)
        {
            // Stops at the first i where fewer than i+1 events have a count of at least i+1.
            // Larger thresholds can only match fewer events, so the loop does not need to go
            // further.
            if (pCandidates.Count(x => x.Count >= i + 1) < i + 1)
                break;

            pIndex++;
        }

        return pIndex;
    }

    /// <summary>
    /// Uses the same threshold test as CalculatePIndex, but over volunteer roles, with each role's
    /// Times summed across its summaries. For example, totals 4,2,1 give 2. With no summaries,
    /// maxTimes is 0 through DefaultIfEmpty, so the loop never runs and the result is 0.
    /// </summary>
    public static int CalculateVIndex(ValsanonerDetailed valsanoner)
    {
        int vIndex = 0;

        var grouped = valsanoner.VolunteerSummaries.GroupBy(x => x.Role).Select(x => new ValsanonerVolunteerSummary { Role = x.Key, Times = x.Sum(y => y.Times) });
        int maxTimes = grouped.Select(x => x.Times).DefaultIfEmpty(0).Max();

        for (int i = 0; i < maxTimes; i++)
        {
            if (grouped.Count(x => x.Times >= i + 1) < i + 1)
                break;

            vIndex++;
        }

        return vIndex;
    }

    /// <summary>
    /// Finds the longest stretch of date-ordered entries that share a ShortName. No de-duplication
    /// is done here, so a run and a volunteer entry at the same event and date each lengthen the
    /// stretch.
    /// </summary>
    public static int CalculateRepeatIndex(ValsanonerDetailed valsanoner, ChallengeSettings challengeSettings)
    {
        var orderedEvents = valsanoner.AllValsanos.Where(x => challengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano).Select(x => new { x.ShortName, x.Date })
            .Concat(valsanoner.VolunteerSummariesDetailed.Where(x => ((!x.IsJunior && challengeSettings.Include5kVolunteering) || (x.IsJunior && challengeSettings.IncludeJuniorVolunteering)) && x.EventShortName != "UNSET").Select(x => new { ShortName = x.EventShortName, x.Date }))
            .OrderBy(x => x.Date);

        int max = 0;
        int current = 0;
        string? shortName = null;
        foreach (var et in orderedEvents)
        {
            // A change of name closes the current stretch, and only at that point is it compared
            // against max.
            if (shortName is null || et.ShortName != shortName)
            {
                if (current > max)
                    max = current;

                current = 1;
                shortName = et.ShortName;
            }
            else
                current++;
        }

        // The last stretch is never compared inside the loop, so it is compared here. For example,
        // A,A,B,B,B gives max=2 at the switch and current=3 at the end, so the result is 3. An
        // empty sequence gives 0.
        return Math.Max(max, current);
    }

    /// <summary>
    /// Only positive RunNumbers are kept. Duplicates from runs and volunteering are removed, and
    /// the result is sorted ascending, which is the input the two Wilson index methods assume.
    /// </summary>
    public static List<int> GetOrderedCompletedEventNumbers(ValsanonerDetailed valsanoner, ChallengeSettings challengeSettings)
    {
        return valsanoner.AllValsanos.Where(x => (challengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano) && x.RunNumber > 0).Select(x => x.RunNumber)
            .Concat(valsanoner.VolunteerSummariesDetailed.Where(x => (((!x.IsJunior && challengeSettings.Include5kVolunteering) || (x.IsJunior && challengeSettings.IncludeJuniorVolunteering)) && x.EventShortName != "UNSET") && x.RunNumber > 0).Select(x => x.RunNumber))
            .Distinct().OrderBy(x => x).ToList();
    }

    /// <summary>
    /// Counts how far the list matches 1,2,3,… from its start. For example, [1,2,3,5] gives 3 and
    /// [2,3] gives 0. The input must be ascending and distinct.
    /// </summary>
    public static int CalculateWilsonIndex(List<int> orderedCompletedEventNumbers)
    {
        int wilsonIndex = 0;
            
        for (int i = 0; i < orderedCompletedEventNumbers.Count; i++)
        {
            if (i + 1 != orderedCompletedEventNumbers[i])
                break;

            wilsonIndex++;
        }

        return wilsonIndex;
    }

    /// <summary>
    /// Returns the length and first number of the longest run of consecutive numbers anywhere in
    /// the list. For example, [3,4,7,8,9] gives (3,7). An empty list gives (0,0).
    /// </summary>
    public static (int Index, int NumberWhenStarted) CalculateFloatingWilsonIndex(List<int> orderedCompletedEventNumbers)
    {
        int maxContinuousSequenceCount = 0;
        int maxContinuousSequenceStartNumber = 0;
        int continuousSequenceCount = 0;
        int previousNumber = 0;
        bool truncateComparison = false;
            
        for (int i = 0; i < orderedCompletedEventNumbers.Count; i++)
        {
            // previousNumber is 0 only before the first element, because the input numbers are
            // positive, so the first element always starts a run.
            if (previousNumber == 0 || orderedCompletedEventNumbers[i] == previousNumber + 1)
            {
                continuousSequenceCount++;
            }
            else
            {
                // On a gap, the count is left unchanged for the max check below and only then
                // reset to 1. The breaking element therefore becomes the first member of the new
                // run.
                truncateComparison = true;
            }

            if (continuousSequenceCount > maxContinuousSequenceCount)
            {
                maxContinuousSequenceCount = continuousSequenceCount;
                // The start is worked back from the current number. For example, ending at 9 with
                // a count of 3 gives 9-2=7.
                maxContinuousSequenceStartNumber = orderedCompletedEventNumbers[i] - (continuousSequenceCount - 1);
            }

            if (truncateComparison)
            {
                continuousSequenceCount = 1;
                truncateComparison = false;
            }

            previousNumber = orderedCompletedEventNumbers[i];
        }

        return (maxContinuousSequenceCount, maxContinuousSequenceStartNumber);
    }

    /// <summary>
    /// Sums volunteer credits per calendar year. By default the result is ordered by credits,
    /// highest first, and orderBy can replace that key.
    /// </summary>
    public static List<(int Year, int Credits)> CaculateVolunteerCreditsByYear(IList<VolunteerSummary> volunteers, Func<(int Year, int Credits), int>? orderBy = null)
    {
        var grouped = volunteers.GroupBy(x => x.Date).ToDictionary(key => key.Key, value => value.ToList());

        var query = grouped.Where(x =>
        {
            // A date whose only entry is "UNSET" is kept only if neither of the two previous days
            // has an entry of EventType.Volunteer.
            if (x.Value.Count == 1 && x.Value[0].EventShortName == "UNSET")
            {
                var minus = x.Value[0].Date.AddDays(-1);
                var doubleMinus = x.Value[0].Date.AddDays(-2);
                var allowZero = (!grouped.ContainsKey(minus) || !grouped[minus].Any(z => z.EventType == EventType.Volunteer)) && (!grouped.ContainsKey(doubleMinus) || !grouped[doubleMinus].Any(z => z.EventType == EventType.Volunteer));

                return allowZero;
            }

            return true;
        }).SelectMany(x => x.Value).GroupBy(x => x.Date.Year).Select(x =>
        {
            var credits = x.GroupBy(y => y.Date).Sum(y =>
            {
                // On or before Constants.StartOfOneVolunteerCreditPerDayDate, each distinct
                // EventId on a day earns a credit, so two events on one day give 2. After that
                // date, a day earns 1 however many events it has.
                if (y.Key <= Constants.StartOfOneVolunteerCreditPerDayDate)
                    return y.GroupBy(z => z.EventId).Count();
                    
                return 1;
            });

            return (x.First().Date.Year, credits);
        });

        return query.OrderByDescending(orderBy ?? (x => x.Credits)).ToList();
    }

    /// <summary>
    /// Entries are de-duplicated by Name and Date and ordered by date, and then two lists of events
    /// with no repeated names are built.
    /// </summary>
    public static (List<Event> Current, List<Event> Longest) CalculateTouristSteak(ValsanonerDetailed valsanoner, ChallengeSettings challengeSettings)
    {
        var allEventsBasedOnChallengeFilters = valsanoner.AllValsanos.Where(x => challengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano).Select(x => Event.FromValsano(x))
            .Concat(valsanoner.VolunteerSummariesDetailed.Where(x => ((!x.IsJunior && challengeSettings.Include5kVolunteering) || (x.IsJunior && challengeSettings.IncludeJuniorVolunteering)) && x.EventShortName != "UNSET").Select(x => Event.FromVolunteer(x)))
            .GroupBy(x => new { x.Name, x.Date }).Select(x => x.First()).OrderBy(x => x.Date).ToList();

        var current = new List<Event>();
        var longest = new List<Event>();
        for (var i = 0; i < allEventsBasedOnChallengeFilters.Count; i++)
        {
            // A sliding window with no repeated names. When a name repeats, everything up to and
            // including its earlier occurrence is dropped. For example, A,B,A,C goes [A], [A,B],
            // [B,A], then [B,A,C].
            var duplicated = current.FirstOrDefault(x => x.Name == allEventsBasedOnChallengeFilters[i].Name);
            if (duplicated is not null)
            {
                var duplicatedIndex = current.IndexOf(duplicated);
                current.RemoveRange(0, duplicatedIndex + 1);
            }

            current.Add(allEventsBasedOnChallengeFilters[i]);
            if (current.Count > longest.Count)
            {
                longest = current.ToList();
                // The longest window is stored newest first, so it matches the order of the
                // current streak built below.
                longest.Reverse();
            }
        }

        current.Clear();
        // The current streak walks back from the latest entry until a name repeats. For example,
        // A,B,A,C yields C, A, B and stops at the second A.
        for (var i = allEventsBasedOnChallengeFilters.Count -1; i >= 0; i--)
        {
            var isPresentInCurrent = current.FirstOrDefault(x => x.Name == allEventsBasedOnChallengeFilters[i].Name) is not null;
            if (isPresentInCurrent)
                break;

            current.Add(allEventsBasedOnChallengeFilters[i]);
        }

        return (current, longest);
    }

    /// <summary>
    /// Gives the population standard deviation, because it averages the squared deviations over the
    /// count. Average throws on an empty sequence.
    /// </summary>
    public static (double Average, double StandardDeviation) CalculateStandardDeviation(IEnumerable<double> values)
    {
        var avg = values.Average();
        return (avg, Math.Sqrt(values.Average(v => Math.Pow(v - avg, 2))));
    }

    /// <summary>
    /// The fallback order is unassisted Valsano first, then assisted Valsano, then JuniorValsano
    /// whatever its assisted flag.
    /// </summary>
    public static ValsanonerRecentSummary? GetFastestValsano(IEnumerable<ValsanonerRecentSummary> items)
    {
        var fastest = GetFastestValsano(items, EventType.Valsano, false);
        if (fastest is not null)
            return fastest;

        fastest = GetFastestValsano(items, EventType.Valsano, true);
        if (fastest is not null)
            return fastest;

        return GetFastestValsano(items, EventType.JuniorValsano);
    }
        
    public static ValsanonerRecentSummary? GetFastestValsano(IEnumerable<ValsanonerRecentSummary> items, EventType eventType)
    {
        return GetFastestValsano(items, eventType, null);
    }
        
    /// <summary>
    /// A null assisted matches both assisted and unassisted entries. Equal times go to the earliest
    /// date, and null is returned when nothing matches.
    /// </summary>
    public static ValsanonerRecentSummary? GetFastestValsano(IEnumerable<ValsanonerRecentSummary> items, EventType eventType, bool? assisted)
    {
        return items.Where(x =>
                {
                    if (x.EventType == eventType)
                    {
                        if (assisted is not null)
                            return x.IsAssisted == assisted.Value;

                        return true;
                    }

                    return false;
                })
                .OrderBy(x => x.Time.TotalSeconds).ThenBy(x => x.Date)
                .FirstOrDefault();
    }

    /// <summary>
    /// Counts the distinct dates from runs together with the volunteer dates.
    /// </summary>
    public static int CalculateDaysAttended(ValsanonerDetailed valsanoner)
    {
        var grouped = valsanoner.VolunteerSummariesDetailed.GroupBy(x => x.Date).ToDictionary(key => key.Key, value => value.ToList());

        var nonMarshalling = grouped.Where(x =>
        {
            if (x.Value.Count == 1 && x.Value[0].EventShortName == "UNSET")
            {
                var minus = x.Value[0].Date.AddDays(-1);
                var doubleMinus = x.Value[0].Date.AddDays(-2);
                // Unlike the credits rule, a lone "UNSET" date is dropped if the day before or two
                // days before has any volunteer entry, whatever its EventType.
                var allowZero = !grouped.ContainsKey(minus) && !grouped.ContainsKey(doubleMinus);

                return allowZero;
            }

            return true;
        });

        return valsanoner.AllValsanos.Select(x => x.Date).Union(nonMarshalling.Select(x => x.Value.First().Date)).Count();
    }
        
    public static ValsanonerRecentSummary? GetBestAgeGradeResult(IEnumerable<ValsanonerRecentSummary> items, EventType type)
    {
        // An AgeGrade of 0 is excluded, and the highest remaining grade wins.
        return items.Where(x => x.EventType == type && x.AgeGrade > 0).OrderByDescending(x => x.AgeGrade).FirstOrDefault();
    }
        
    public static ValsanonerRecentSummary? GetBestAgeCategoryResult(IEnumerable<ValsanonerRecentSummary> items, EventType type)
    {
        // Only entries with a non-blank AgeCategory are considered, and the fastest Time wins.
        return items.Where(x => x.EventType == type && !string.IsNullOrWhiteSpace(x.AgeCategory)).OrderBy(x => x.Time).FirstOrDefault();
    }
        
    public static ValsanonerRecentSummary? GetBestFinishPositionResult(IEnumerable<ValsanonerRecentSummary> items, EventType type)
    {
        return items.Where(x => x.EventType == type).OrderBy(x => x.OverallPosition).FirstOrDefault();
    }
        
    public static ValsanonerRecentSummary? GetBestGenderPositionResult(IEnumerable<ValsanonerRecentSummary> items, EventType type)
    {
        // A GenderPosition of 0 is excluded, and the lowest remaining position wins.
        return items.Where(x => x.EventType == type && x.GenderPosition > 0).OrderBy(x => x.GenderPosition).FirstOrDefault();
    }
}
