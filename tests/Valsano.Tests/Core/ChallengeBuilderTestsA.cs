/*
 * Checks how challenges are built from a runner's runs and volunteering. Each test builds a runner
 * with RunnerBuilder and passes it, with a challenge name, to a new CoreHarness. It then checks
 * which items are complete, their counts, their centres (a venue name and date on two lines) and
 * the CompletionDate. In these tests an unfinished challenge has a CompletionDate of
 * DateTime.MinValue. WeeklyRuns places the nth name on Start plus 7 * (n - 1) days, so completion
 * dates are checked as Start.AddDays(7 * index).
 */
using Valsano.Common;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class ChallengeBuilderTestsA
{
    private static readonly DateTime Start = new(2000, 1, 1);

    private static ValsanoChallenge Build(RunnerBuilder builder, string challengeName) =>
        new CoreHarness().Build(builder.Build(), challengeName);

    private static bool[] Completed(ValsanoChallenge challenge) => challenge.Items.Select(x => x.IsComplete).ToArray();

    /// <summary>
    /// Single throws unless exactly one item has that label.
    /// </summary>
    private static ValsanoChallengeItem Item(ValsanoChallenge challenge, string left) => challenge.Items.Single(x => x.Left == left);

    private static string Day(DateTime date) => date.ToString("yyyy-MM-dd");

    /// <summary>
    /// One weekly run at bushy per short name, in order, starting at <see cref="Start"/>.
    /// </summary>
    private static RunnerBuilder WeeklyRuns(RunnerBuilder builder, IEnumerable<string> shortNames)
    {
        var week = 0;
        foreach (var shortName in shortNames)
        {
            // week is increased after use, so the first name falls on Start itself.
            builder.Run("bushy", shortName, Day(Start.AddDays(7 * week++)));
        }

        return builder;
    }

    /// <summary>
    /// Gives Venue 1 to Venue count, all different.
    /// </summary>
    private static IEnumerable<string> Venues(int count) => Enumerable.Range(1, count).Select(x => $"Venue {x}");

    [Fact]
    public void AlphabeteerFillsLettersByFirstCharacterIgnoringCaseAndAccents()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2023-01-07")
            .Run("richmond", "Richmond Park", "2023-01-14")
            .Run("bushy-juniors", "Bushy Park juniors", "2023-01-15", eventType: EventType.JuniorValsano)
            .Run("albertmelbourne", "Ålbert Melbourne", "2023-02-04")
            .Run("albertmelbourne", "albert melbourne", "2023-02-05")
            .Volunteer("wimbledon", "wimbledon Common", "2023-02-11"), "Alphabeteer");

        // The 26 letters less X leave 25 items.
        Assert.Equal(25, challenge.Items.Count);
        Assert.DoesNotContain(challenge.Items, x => x.Left == "X");
        Assert.Equal(new[] { "A", "B", "R", "W" }, challenge.Items.Where(x => x.IsComplete).Select(x => x.Left));
        // Ålbert Melbourne and albert melbourne both count for A, so case and accents are ignored.
        // The junior run at Bushy Park juniors is B's second visit, and the wimbledon volunteering
        // fills W.
        Assert.Equal(2, Item(challenge, "A").ItemCount);
        Assert.Equal(2, Item(challenge, "B").ItemCount);
    }

    [Fact]
    public void AlphabeteerCompletesOnTheFirstVisitToTheLastLetterReached()
    {
        var letters = "ABCDEFGHIJKLMNOPQRSTUVWYZ".Select(x => $"{x} Park").Append("A Park").Append("X Park");

        var challenge = Build(WeeklyRuns(new RunnerBuilder(), letters), "Alphabeteer");

        Assert.All(challenge.Items, x => Assert.True(x.IsComplete));
        // Index 24 is Z Park, the last new letter; the later A Park repeats a letter and X Park
        // fills nothing.
        Assert.Equal(Start.AddDays(7 * 24), challenge.CompletionDate);
    }

    [Fact]
    public void ChristmasDayCountsOnlyTheTwentyFifthOfDecemberInAnyYear()
    {
        var missed = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2022-12-24")
            .Run("bushy", "Bushy Park", "2022-12-26")
            .Run("bushy", "Bushy Park", "2023-01-25"), "Christmas Day");

        Assert.False(missed.Items.Single().IsComplete);
        // Neither the 24th and 26th of December nor 25 January counts.
        Assert.Equal(DateTime.MinValue, missed.CompletionDate);

        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2022-12-24")
            .Volunteer("richmond", "Richmond Park", "2022-12-25")
            .Run("bushy", "Bushy Park", "2023-12-25"), "Christmas Day");

        Assert.Equal(2, challenge.Items.Single().ItemCount);
        // The volunteering on 25 December 2022 counts alongside the 2023 run, and the earlier of
        // the two dates completes the challenge.
        Assert.Equal(new DateTime(2022, 12, 25), challenge.CompletionDate);
    }

    [Fact]
    public void CompassClubFillsEachPointWhoseWordTheNameContains()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "North East Park", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Run("bushy", "Norwich", "2024-01-20")
            .Run("bushy", "Westminster", "2024-01-27");

        var partial = Build(runner, "Compass Club");

        Assert.Equal(new[] { "North", "South", "East", "West" }, partial.Items.Select(x => x.Left));
        // North East Park fills both North and East, and Westminster fills West; Norwich and Bushy
        // Park fill nothing.
        Assert.Equal(new[] { true, false, true, true }, Completed(partial));
        Assert.Equal("North East Park\n06 Jan 2024", Item(partial, "North").Centre);

        // Zuidpark is expected to fill South, the last open point, on 3 February.
        var complete = Build(runner.Run("bushy", "Zuidpark", "2024-02-03"), "Compass Club");

        Assert.All(complete.Items, x => Assert.True(x.IsComplete));
        Assert.Equal(new DateTime(2024, 2, 3), complete.CompletionDate);
    }

    [Fact]
    public void CowellClubCompletesOnTheFirstVisitToTheHundredthDifferentVenue()
    {
        var partial = Build(WeeklyRuns(new RunnerBuilder(), Venues(99).Append("Venue 1").Append("Venue 99")), "Cowell Club");

        Assert.Equal(100, partial.Items.Count);
        Assert.Equal(99, partial.CompletedItemsCount);
        Assert.False(Item(partial, "100").IsComplete);
        Assert.Equal(DateTime.MinValue, partial.CompletionDate);

        // Indexes 0 to 98 are Venues 1 to 99, index 99 repeats Venue 1, and index 100 is the first
        // Venue 100, so completion is Start plus 700 days.
        var complete = Build(WeeklyRuns(new RunnerBuilder(), Venues(99).Append("Venue 1").Append("Venue 100").Append("Venue 100")), "Cowell Club");

        Assert.All(complete.Items, x => Assert.True(x.IsComplete));
        // The centre shows the venue and date of the first Venue 100 run, not the repeat.
        Assert.Equal($"Venue 100\n{Start.AddDays(7 * 100):dd MMM yyyy}", Item(complete, "100").Centre);
        Assert.Equal(Start.AddDays(7 * 100), complete.CompletionDate);
    }

    [Fact]
    public void DailyFillsWeekdaysAndCompletesOnTheLastNewDay()
    {
        var partial = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-05-04")
            .Run("richmond", "Richmond Park", "2024-05-05")
            .Volunteer("wimbledon", "Wimbledon Common", "2024-05-08")
            .Run("richmond", "Richmond Park", "2024-05-11"), "Daily");

        Assert.Equal(new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" }, partial.Items.Select(x => x.Left));
        // 4 May is a Saturday, 5 May a Sunday and the volunteering on 8 May a Wednesday; the
        // second Saturday adds nothing.
        Assert.Equal(new[] { false, false, true, false, false, true, true }, Completed(partial));
        Assert.Equal("Bushy Park\n04 May 2024", Item(partial, "Sat").Centre);

        var runner = new RunnerBuilder();
        // Range(4, 9) gives 4 to 12 May. Friday the 10th is the last weekday reached for the first
        // time, and the 11th and 12th repeat.
        foreach (var day in Enumerable.Range(4, 9))
        {
            runner.Run("bushy", "Bushy Park", $"2024-05-{day:D2}");
        }

        var complete = Build(runner, "Daily");

        Assert.All(complete.Items, x => Assert.True(x.IsComplete));
        Assert.Equal(new DateTime(2024, 5, 10), complete.CompletionDate);
    }

    [Fact]
    public void DateBingoMatchesDayAndMonthAcrossYears()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2023-03-14")
            .Run("richmond", "Richmond Park", "2024-02-29")
            .Volunteer("wimbledon", "Wimbledon Common", "2024-03-14")
            .Run("bushy", "Bushy Park", "2024-03-16"), "Date Bingo");

        // There are 366 items, so 29 February has its own.
        Assert.Equal(366, challenge.Items.Count);
        Assert.Equal(3, challenge.CompletedItemsCount);
        // 14 March is filled twice, by a 2023 run and by 2024 volunteering.
        Assert.Equal(2, Item(challenge, "14/03").ItemCount);
        Assert.True(Item(challenge, "29/02").IsComplete);
        Assert.True(Item(challenge, "16/03").IsComplete);
        Assert.False(Item(challenge, "15/03").IsComplete);
    }

    [Fact]
    public void DoubleTonNeedsTwoHundredAtOneVenue()
    {
        var split = Build(WeeklyRuns(new RunnerBuilder(), Enumerable.Repeat("Richmond Park", 60).Concat(Enumerable.Repeat("Bushy Park", 150))), "Double-Ton");

        Assert.Equal(200, split.Items.Count);
        Assert.Equal(150, split.CompletedItemsCount);
        // Item 1 counts from Bushy Park, the venue with 150 runs, not from Richmond Park's 60.
        Assert.StartsWith("Bushy Park\n", Item(split, "1").Centre);
        Assert.Equal(DateTime.MinValue, split.CompletionDate);

        var complete = Build(WeeklyRuns(new RunnerBuilder(), Enumerable.Repeat("Bushy Park", 201)), "Double-Ton");

        Assert.All(complete.Items, x => Assert.True(x.IsComplete));
        // The 200th Bushy Park run is at index 199, and the 201st changes nothing.
        Assert.Equal(Start.AddDays(7 * 199), complete.CompletionDate);
    }

    [Fact]
    public void FestiveDoublePairsChristmasOnlyWithTheFollowingNewYearsDay()
    {
        var unpaired = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2021-01-01")
            .Run("bushy", "Bushy Park", "2021-12-25")
            .Run("bushy", "Bushy Park", "2023-01-01"), "Festive Double");

        // 1 January 2021 comes before that Christmas and 1 January 2023 a year too late, so
        // neither pairs.
        Assert.Equal(new[] { false, false }, Completed(unpaired));
        Assert.Equal(DateTime.MinValue, unpaired.CompletionDate);

        var paired = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2021-01-01")
            .Run("bushy", "Bushy Park", "2021-12-25")
            .Volunteer("richmond", "Richmond Park", "2022-01-01")
            .Run("bushy", "Bushy Park", "2023-01-01"), "Festive Double");

        Assert.Equal("Bushy Park\n25 Dec 2021", Item(paired, "CD").Centre);
        Assert.Equal("Richmond Park\n01 Jan 2022", Item(paired, "NY").Centre);
        // The following New Year's Day counts through volunteering, and the pair completes on it.
        Assert.Equal(new DateTime(2022, 1, 1), paired.CompletionDate);
    }

    [Fact]
    public void FreyneClubCompletesOnTheFirstVisitToThe250thDifferentVenue()
    {
        var partial = Build(WeeklyRuns(new RunnerBuilder(), Venues(249).Append("Venue 1")), "Freyne Club");

        Assert.Equal(250, partial.Items.Count);
        Assert.Equal(249, partial.CompletedItemsCount);
        Assert.Equal(DateTime.MinValue, partial.CompletionDate);

        // Index 249 repeats Venue 1, so Venue 250 first comes at index 250.
        var complete = Build(WeeklyRuns(new RunnerBuilder(), Venues(249).Append("Venue 1").Append("Venue 250").Append("Venue 250")), "Freyne Club");

        Assert.All(complete.Items, x => Assert.True(x.IsComplete));
        Assert.Equal(Start.AddDays(7 * 250), complete.CompletionDate);
    }

    [Fact]
    public void GroundhogDayNeedsTheSameTimeOnConsecutiveRunsAtOneEvent()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", "25:00")
            .Run("richmond", "Richmond Park", "2024-01-13", "25:00")
            .Run("bushy", "Bushy Park", "2024-01-20", "25:00")
            .Run("bushy", "Bushy Park", "2024-01-27", "25:01");

        var missed = Build(runner, "Groundhog Day");

        // The runs on 6 and 20 January at Bushy Park share 25:00, but the Richmond run between
        // them breaks the sequence. The runs on 20 and 27 January differ by a second.
        Assert.Equal(new[] { false, false }, Completed(missed));

        var matched = Build(runner
            .Volunteer("richmond", "Richmond Park", "2024-02-03")
            .Run("bushy", "Bushy Park", "2024-02-10", "25:01"), "Groundhog Day");

        // The volunteering on 3 February does not break the sequence, so 27 January and 10
        // February are consecutive Bushy Park runs, both at 25:01.
        Assert.Equal("Bushy Park\n27 Jan 2024", Item(matched, "01").Centre);
        Assert.Equal("Bushy Park\n10 Feb 2024", Item(matched, "02").Centre);
        Assert.Equal(new DateTime(2024, 2, 10), matched.CompletionDate);
    }

    [Fact]
    public void JetsetterCountsEachKnownCountryOnceInOrderFirstVisited()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2023-01-07")
            .Run("cardiff", "Cardiff", "2023-01-14")
            .Run("nowhere", "Nowhere", "2023-01-21")
            .Run("albertmelbourne", "Albert Melbourne", "2023-02-04")
            .Volunteer("malahide", "Malahide", "2023-03-04")
            .Run("mainbeach", "Main Beach", "2023-03-11"), "Jetsetter");

        // Five events give only three countries: the runs at cardiff, nowhere and mainbeach add
        // none, and Ireland comes from volunteering.
        Assert.Equal(new[] { true, true, true, false, false }, Completed(challenge));
        Assert.Equal("UK\n07 Jan 2023", Item(challenge, "01").Centre);
        Assert.Equal("Australia\n04 Feb 2023", Item(challenge, "02").Centre);
        Assert.Equal("Ireland\n04 Mar 2023", Item(challenge, "03").Centre);
        Assert.Equal(DateTime.MinValue, challenge.CompletionDate);
    }
}
