/*
 * Checks club, milestone and event-number calculations on hand-built runners and locations. Runner
 * fills AllValsanos newest first, one run a week back from 6 January 2024. Location builds a
 * location whose last results are numbered RunNumber on statsDate, plus a special event ten days
 * ahead that the later-date numbering test counts.
 */
using Valsano.Common;

namespace Valsano.Tests.Common;

public class CalculatorTests
{
    private static ValsanonerDetailed Runner(int runs, bool isJunior = false, int volunteerCredits = 0)
    {
        var runner = new ValsanonerDetailed { IsJunior = isJunior, VolunteerCredits = volunteerCredits };
        for (var i = 0; i < runs; i++)
        {
            // Newest first, one run a week.
            runner.AllValsanos.Add(new ValsanonerRecentSummary { EventType = EventType.Valsano, Date = new DateTime(2024, 1, 6).AddDays(-7 * i) });
        }

        return runner;
    }

    [Fact]
    public void ClubsUnlockOnTheRunThatReachesThemAndMeasureProgressFromTheLastOne()
    {
        var runner = Runner(30);
        runner.AllValsanos.Add(new ValsanonerRecentSummary { EventType = EventType.JuniorValsano, Date = new DateTime(2010, 1, 1) });

        var clubs = ValsanoClubsCalculator.GetClubs(runner, true).ToList();

        // Of 30 adult runs stored newest first, index 29 is the 1st run and index 29 - 24 = 5 is
        // the 25th.
        Assert.Equal(new[] { "25 Club", "50 Club", "v25 Club" }, clubs.Select(x => x.Name));
        // The 25th adult run is the 6th newest; the junior run does not count.
        Assert.Equal(runner.AllValsanos[5].Date, clubs[0].Date);
        // Progress is measured from the last club reached: (30 - 25) / (50 - 25) * 100 = 20.
        Assert.Equal(20, clubs[1].Progress);
        // With false only the reached club is listed; with true the unreached 50 Club and v25 Club
        // come too.
        Assert.Equal(new[] { "25 Club" }, ValsanoClubsCalculator.GetClubs(runner, false).Select(x => x.Name));
    }

    [Fact]
    public void JuniorsGetTheTenClubsAndVolunteerClubsFollowCredits()
    {
        var junior = Runner(12, isJunior: true, volunteerCredits: 11);
        junior.VolunteerSummariesDetailed.Add(new VolunteerSummary { Date = new DateTime(2023, 1, 1), EventShortName = "Bushy Park" });

        var clubs = ValsanoClubsCalculator.GetClubs(junior, false).ToList();

        Assert.Contains(clubs, x => x.Name == "10 Club" && x.IsUnlocked);
        // Credits reach v10 with only one known volunteer date, so no date is known.
        Assert.Contains(clubs, x => x.Name == "v10 Club" && x.IsUnlocked && x.Date == DateTime.MinValue);
        // The same count of ten is a new club when the flag is true and not when it is false.
        Assert.True(ValsanoClubsCalculator.HasJoinedNewRunClub(10, true));
        Assert.False(ValsanoClubsCalculator.HasJoinedNewRunClub(10, false));
        Assert.False(ValsanoClubsCalculator.HasJoinedNewVolunteerClub(26, false));
        Assert.True(ValsanoClubsCalculator.HasJoinedNewJuniorRunClub(21));
    }

    [Fact]
    public void MilestoneImagesFollowTheResultsTotals()
    {
        var result = new ValsanoResult { EventType = EventType.Valsano, TotalRuns = 100, TotalVolunteers = 3 };
        result.SetMilstoneImageUris();

        Assert.Single(result.MilestoneImageUris);
        // 100 runs and 3 volunteerings give one image, the same source GetValsanoClubRunImage
        // returns for 100 with false.
        Assert.Equal(ValsanoClubsCalculator.GetValsanoClubRunImage(100, false).Source, result.MilestoneImageUris[0]);
    }

    private static ValsanoLocation Location(EventType type, int runNumber, DateTime statsDate)
    {
        var location = new ValsanoLocation
        {
            ValsanoType = type,
            ValsanoCountry = new ValsanoCountry(),
            Stats = new ValsanoEventStats { RunNumber = runNumber, Date = statsDate }
        };
        location.ValsanoCountry.SpecialEvents.Add(new SpecialEvent { Name = "Christmas Day", Date = DateTime.Now.Date.AddDays(10) });
        return location;
    }

    [Fact]
    public void NextEventNumberStartsAfterTheLastResult()
    {
        // A location with no results yet numbers its next event 0; otherwise the next number
        // follows the last result, so 100 gives 101.
        Assert.Equal(0, Location(EventType.Valsano, 0, DateTime.Now).CalculateNextEventNumber());
        Assert.Equal(101, Location(EventType.Valsano, 100, DateTime.Now.Date).CalculateNextEventNumber());
    }

    [Fact]
    public void EventNumberOnALaterDateAddsSpecialEventsAndTakesAwayCancellations()
    {
        var date = new DateTimeOffset(DateTime.Now.Date.AddDays(21));
        var saturday = Location(EventType.Valsano, 100, DateTime.Now.Date);
        var junior = Location(EventType.JuniorValsano, 100, DateTime.Now.Date);

        // The target is 21 days ahead, so the special event on day 10 falls inside the range.
        var plain = saturday.CalculateNextEventNumber(date);
        // Saturday events number the weeks by Sundays and add the special event on day 10; other
        // events number them by Mondays and add none.
        Assert.Equal(DateParser.DaysBetween(DayOfWeek.Sunday, DateTime.Now, date.Date) + 1, plain - saturday.CalculateNextEventNumber());
        Assert.Equal(DateParser.DaysBetween(DayOfWeek.Monday, DateTime.Now, date.Date), junior.CalculateNextEventNumber(date) - junior.CalculateNextEventNumber());

        saturday.Cancellations.Add(new ValsanoCancellation { Date = DateTime.Now.Date.AddDays(7) });
        saturday.Cancellations.Add(new ValsanoCancellation { Date = DateTime.Now.Date.AddDays(30) });
        // Only the cancellation on day 7 lies before the target on day 21; the one on day 30 is
        // not taken away.
        Assert.Equal(plain - 1, saturday.CalculateNextEventNumber(date));
    }
}
