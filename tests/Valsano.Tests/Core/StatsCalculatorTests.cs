/*
 * Checks the static calculators in ValsanoStatsCalculator against small hand-built runners or
 * lists, with each expected value worked out from the inputs. Calls that take settings share one
 * default ChallengeSettings instance.
 */
using Valsano.Common;
using Valsano.Core.Util;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class StatsCalculatorTests
{
    private static readonly ChallengeSettings AllIncluded = new();

    [Fact]
    public void PIndexAndRepeatIndexCountEventsAndStreaks()
    {
        // Two visits each to events 1 and 2, one to event 3; the run and volunteering at event 2
        // on one day count once.
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Run("richmond", "Richmond Park", "2024-01-20")
            .Run("wimbledon", "Wimbledon Common", "2024-01-27")
            .Volunteer("richmond", "Richmond Park", "2024-02-03", eventId: 2)
            .Volunteer("richmond", "Richmond Park", "2024-01-20", eventId: 2)
            .Build();
        // Event ids are overwritten by position after building, so visit counts come from these
        // ids, not from the venue names.
        runner.AllValsanos[3].EventId = 1;
        runner.AllValsanos[2].EventId = 1;
        runner.AllValsanos[1].EventId = 2;
        runner.AllValsanos[0].EventId = 3;

        // Two events have two visits each and one event has one, so two events reach two visits
        // and no three events reach three.
        Assert.Equal(2, ValsanoStatsCalculator.CalculatePIndex(runner, AllIncluded));
        // Two visits in a row to one place is the longest streak.
        Assert.Equal(2, ValsanoStatsCalculator.CalculateRepeatIndex(runner, AllIncluded));
    }

    [Fact]
    public void WilsonIndexesFollowRunNumbersFromOneAndAnywhere()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", runNumber: 1)
            .Run("bushy", "Bushy Park", "2024-01-13", runNumber: 2)
            .Run("bushy", "Bushy Park", "2024-01-20", runNumber: 5)
            .Run("bushy", "Bushy Park", "2024-01-27", runNumber: 6)
            .Volunteer("bushy", "Bushy Park", "2024-02-03", runNumber: 7)
            .Volunteer("bushy", "Bushy Park", "2024-02-10", runNumber: 8)
            .Build();

        var numbers = ValsanoStatsCalculator.GetOrderedCompletedEventNumbers(runner, AllIncluded);

        // The volunteering entries' run numbers, 7 and 8, appear alongside the runs.
        Assert.Equal(new[] { 1, 2, 5, 6, 7, 8 }, numbers);
        // The numbers run 1, 2 and then 3 is missing, giving 2. The longest consecutive stretch, 5
        // to 8, gives (length 4, start 5). [2, 3] does not start at 1 and gives 0.
        Assert.Equal(2, ValsanoStatsCalculator.CalculateWilsonIndex(numbers));
        Assert.Equal((4, 5), ValsanoStatsCalculator.CalculateFloatingWilsonIndex(numbers));
        Assert.Equal(0, ValsanoStatsCalculator.CalculateWilsonIndex([2, 3]));
    }

    [Fact]
    public void VolunteerCreditsCountEventsBeforeTheCutoverAndDaysAfterIt()
    {
        var volunteers = new List<VolunteerSummary>
        {
            new() { Date = new DateTime(2020, 1, 4), EventId = 1, EventShortName = "Bushy Park" },
            new() { Date = new DateTime(2020, 1, 4), EventId = 2, EventShortName = "Richmond Park" },
            new() { Date = new DateTime(2024, 1, 6), EventId = 1, EventShortName = "Bushy Park" },
            new() { Date = new DateTime(2024, 1, 6), EventId = 2, EventShortName = "Richmond Park" },
            new() { Date = new DateTime(2024, 1, 13), EventId = 1, EventShortName = "Bushy Park" },
            // An UNSET day right after volunteering is the same credit and is dropped.
            new() { Date = new DateTime(2024, 1, 14), EventId = 0, EventShortName = "UNSET" },
            new() { Date = new DateTime(2024, 3, 1), EventId = 0, EventShortName = "UNSET" }
        };

        var credits = ValsanoStatsCalculator.CaculateVolunteerCreditsByYear(volunteers);

        // In 2020 the two entries are different events on one day and give 2. In 2024, 6 Jan
        // counts once, then 13 Jan and 1 Mar, giving 3. Years come newest first.
        Assert.Equal(new List<(int, int)> { (2024, 3), (2020, 2) }, credits);
    }

    [Fact]
    public void TouristStreakRestartsAfterAnEarlierVisitToTheSamePlace()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Run("richmond", "Richmond Park", "2024-01-13")
            .Run("wimbledon", "Wimbledon Common", "2024-01-20")
            .Run("richmond", "Richmond Park", "2024-01-27")
            .Run("cardiff", "Cardiff", "2024-02-03")
            .Build();

        // Bushy–Richmond–Wimbledon and Wimbledon–Richmond–Cardiff each hold three distinct venues;
        // the second Richmond visit ends the first streak.
        var (current, longest) = ValsanoStatsCalculator.CalculateTouristSteak(runner, AllIncluded);

        // Both lists read newest first. On the tie, longest is the earlier streak, which is why it
        // begins with wimbledon rather than cardiff.
        Assert.Equal(new[] { "cardiff", "richmond", "wimbledon" }, current.Select(x => x.Name));
        Assert.Equal(3, longest.Count);
        Assert.Equal("wimbledon", longest[0].Name);
    }

    [Fact]
    public void FastestPrefersUnassistedAdultRunsThenAssistedThenJunior()
    {
        var junior = new ValsanonerRecentSummary { EventType = EventType.JuniorValsano, Time = TimeSpan.FromMinutes(8) };
        var assisted = new ValsanonerRecentSummary { EventType = EventType.Valsano, Time = TimeSpan.FromMinutes(20), IsAssisted = true };
        var unassisted = new ValsanonerRecentSummary { EventType = EventType.Valsano, Time = TimeSpan.FromMinutes(24) };

        // An unassisted adult 24:00 beats an assisted 20:00 and a junior 8:00. Assisted beats
        // junior, and an empty list gives null.
        Assert.Same(unassisted, ValsanoStatsCalculator.GetFastestValsano([junior, assisted, unassisted]));
        Assert.Same(assisted, ValsanoStatsCalculator.GetFastestValsano([junior, assisted]));
        Assert.Same(junior, ValsanoStatsCalculator.GetFastestValsano([junior]));
        Assert.Null(ValsanoStatsCalculator.GetFastestValsano([]));
    }

    [Fact]
    public void DaysAttendedJoinsRunsAndVolunteeringOnTheSameDay()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Volunteer("bushy", "Bushy Park", "2024-01-06")
            .Volunteer("bushy", "Bushy Park", "2024-01-13")
            .Volunteer("unset", "UNSET", "2024-01-14")
            .Build();

        // 6 Jan counts once for the run and the volunteering together, 13 Jan once, and the UNSET
        // entry on 14 Jan adds nothing: 2 days.
        Assert.Equal(2, ValsanoStatsCalculator.CalculateDaysAttended(runner));
        // For [1, 3] the mean is 2 and each value is 1 away from it, so the population standard
        // deviation is 1, returned as (mean, deviation).
        Assert.Equal((2.0, 1.0), ValsanoStatsCalculator.CalculateStandardDeviation([1.0, 3.0]));
    }
}
