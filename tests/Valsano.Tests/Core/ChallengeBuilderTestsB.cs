/*
 * Checks more challenges built by CoreHarness from RunnerBuilder data, covering item labels,
 * completion, counts and centres, plus the CompletionDate. Build can rename the runner first,
 * which the Namely test needs because its letters come from the profile name. In several of these
 * challenges the expected CompletionDate is the latest date that filled an item, even with items
 * still open. Monthly and Single-Ton keep DateTime.MinValue until they are finished.
 */
using Valsano.Common;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class ChallengeBuilderTestsB
{
    private static ValsanoChallenge Build(RunnerBuilder builder, string challengeName, string profileName = null)
    {
        var runner = builder.Build();
        if (profileName != null)
        {
            runner.Name = profileName;
        }

        return new CoreHarness().Build(runner, challengeName);
    }

    private static bool[] Completed(ValsanoChallenge challenge) => challenge.Items.Select(x => x.IsComplete).ToArray();

    [Fact]
    public void MonthlyFillsMonthsAttendedInAnyYearIncludingVolunteering()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2023-01-07")
            .Volunteer("richmond", "Richmond Park", "2023-02-11")
            .Run("wimbledon", "Wimbledon Common", "2024-01-06"), "Monthly");

        Assert.Equal(12, challenge.Items.Count);
        // January comes from both 2023 and 2024 and February from volunteering; the centre keeps
        // the first January visit.
        Assert.Equal(new[] { true, true, false, false, false, false, false, false, false, false, false, false }, Completed(challenge));
        Assert.Equal("Bushy Park\n07 Jan 2023", challenge.Items[0].Centre);
        Assert.Equal(DateTime.MinValue, challenge.CompletionDate);
    }

    [Fact]
    public void MonthlyCompletesWhenTheTwelfthMonthIsFirstReached()
    {
        var runner = new RunnerBuilder();
        for (var month = 0; month < 12; month++)
        {
            runner.Run("bushy", "Bushy Park", new DateTime(2023, 6, 3).AddMonths(month).ToString("yyyy-MM-dd"));
        }
        runner.Run("bushy", "Bushy Park", "2024-06-01");

        var challenge = Build(runner, "Monthly");

        Assert.All(challenge.Items, x => Assert.True(x.IsComplete));
        // The months run from June 2023 to May 2024, so 3 May 2024 fills the twelfth, and the June
        // 2024 run repeats June.
        Assert.Equal(new DateTime(2024, 5, 3), challenge.CompletionDate);
    }

    [Fact]
    public void NamelyNeedsADifferentVenueForEachRepeatedLetterAndExcusesX()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("albert", "Albert Park", "2024-01-06")
            .Run("albert", "Albert Park", "2024-01-13")
            .Run("bushy", "Bushy Park", "2024-01-20")
            .Volunteer("brighton", "brighton", "2024-01-27")
            .Run("cardiff", "Cardiff", "2024-02-03"), "Namely", "Ab-ba X");

        // Ab-ba X becomes five letters, with the hyphen and space dropped and case raised.
        Assert.Equal(new[] { "A", "B", "B", "A", "X" }, challenge.Items.Select(x => x.Left));
        // The two Albert Park runs fill only one A, and Bushy Park and the brighton volunteering
        // fill the Bs. No second A venue exists, and X is excused.
        Assert.Equal(new[] { true, true, true, false, true }, Completed(challenge));
        Assert.Equal("N/A", challenge.Items[4].Centre);
        // 27 January, the brighton volunteering, is the latest date that filled an item.
        Assert.Equal(new DateTime(2024, 1, 27), challenge.CompletionDate);
    }

    [Fact]
    public void OldMacDonaldNeedsSeparateVenuesForTheRepeatedEAndI()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("eastleigh", "Eastleigh", "2024-01-06")
            .Run("ipswich", "Ipswich", "2024-01-13")
            .Run("ipswich", "Ipswich", "2024-01-20")
            .Volunteer("exmouth", "exmouth", "2024-01-27")
            .Run("bushy", "Bushy Park", "2024-02-03"), "Old MacDonald");

        Assert.Equal(new[] { "E", "I", "E", "I", "O" }, challenge.Items.Select(x => x.Left));
        // Ipswich twice fills one I, the exmouth volunteering fills the second E, and no venue
        // gives O.
        Assert.Equal(new[] { true, true, true, false, false }, Completed(challenge));
        Assert.Equal(new DateTime(2024, 1, 27), challenge.CompletionDate);
    }

    [Fact]
    public void PalindromeCountsOnlyRunsWhoseMinutesAndSecondsReadTheSameReversed()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", "25:25")
            .Run("bushy", "Bushy Park", "2024-01-13", "25:52")
            .Run("bushy", "Bushy Park", "2024-01-20", "24:52")
            .Run("bushy", "Bushy Park", "2024-01-27", "1:01:16"), "Palindrome");

        var item = Assert.Single(challenge.Items);
        // The minutes and seconds read 2525, 2552, 2452 and 6116, since the hour is folded into 61
        // minutes; so 25:52 and 1:01:16 count.
        Assert.Equal(2, item.ItemCount);
        Assert.Equal(new DateTime(2024, 1, 13), challenge.CompletionDate);
    }

    [Fact]
    public void PiratesNeedsSevenDistinctCVenuesAndOneR()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("cardiff", "Cardiff", "2024-01-06")
            .Run("cardiff", "Cardiff", "2024-01-13")
            .Run("colwick", "Colwick", "2024-01-20")
            .Run("conkers", "conkers", "2024-01-27")
            .Volunteer("clapham", "Clapham Common", "2024-02-03")
            .Run("bushy", "Bushy Park", "2024-02-10")
            .Run("crissy", "Crissy Field", "2024-02-17")
            .Run("richmond", "Richmond Park", "2024-02-24")
            .Run("cannonhill", "Cannon Hill", "2024-03-02"), "Pirates");

        Assert.Equal(new[] { "C", "C", "C", "C", "C", "C", "C", "R" }, challenge.Items.Select(x => x.Left));
        // Cardiff counts once, which gives six distinct C venues, including the lowercase conkers
        // and the Clapham Common volunteering. Richmond Park fills R, and Cannon Hill on 2 March
        // is the last fill.
        Assert.Equal(new[] { true, true, true, true, true, true, false, true }, Completed(challenge));
        Assert.Equal(new DateTime(2024, 3, 2), challenge.CompletionDate);
    }

    [Fact]
    public void PositionBingoFillsSlotsByLastTwoDigitsOfRunPositionsOnly()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", position: 14)
            .Run("bushy", "Bushy Park", "2024-01-13", position: 7)
            .Volunteer("richmond", "Richmond Park", "2024-01-20")
            .Run("bushy", "Bushy Park", "2024-01-27", position: 199)
            .Run("bushy", "Bushy Park", "2024-02-03", position: 114), "Position Bingo");

        Assert.Equal(100, challenge.Items.Count);
        Assert.Equal(new[] { "07", "14", "99" }, challenge.Items.Where(x => x.IsComplete).Select(x => x.Left));
        // Positions 14, 7, 199 and 114 fill 14, 07, 99 and 14 again, so item 14 holds two; the
        // volunteering has no position.
        Assert.Equal(2, challenge.Items[14].ItemCount);
        // 27 January gives the last new slot, as 114 repeats 14.
        Assert.Equal(new DateTime(2024, 1, 27), challenge.CompletionDate);
    }

    [Fact]
    public void SingleTonCountsRunsAndVolunteeringAtTheMostVisitedVenue()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("richmond", "Richmond Park", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Volunteer("bushy", "Bushy Park", "2024-01-20")
            .Run("richmond", "Richmond Park", "2024-01-27")
            .Run("bushy", "Bushy Park", "2024-02-03"), "Single-Ton");

        Assert.Equal(100, challenge.Items.Count);
        // Bushy Park has two runs and a volunteering against Richmond Park's two runs, so Bushy
        // Park is the venue counted.
        Assert.Equal(3, challenge.CompletedItemsCount);
        Assert.All(challenge.Items.Take(3), x => Assert.StartsWith("Bushy Park\n", x.Centre));
        Assert.Equal("Bushy Park\n03 Feb 2024", challenge.Items[2].Centre);
        Assert.Equal(DateTime.MinValue, challenge.CompletionDate);
    }

    [Fact]
    public void SingleTonCompletesOnTheHundredthVisit()
    {
        var runner = new RunnerBuilder();
        var start = new DateTime(2020, 1, 4);
        for (var week = 0; week < 101; week++)
        {
            runner.Run("bushy", "Bushy Park", start.AddDays(7 * week).ToString("yyyy-MM-dd"));
        }

        var challenge = Build(runner, "Single-Ton");

        Assert.Equal(100, challenge.CompletedItemsCount);
        // The 100th weekly run is at week 99, and the 101st adds nothing.
        Assert.Equal(start.AddDays(7 * 99), challenge.CompletionDate);
    }

    [Fact]
    public void SnakesCountsDistinctSVenues()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("southwark", "Southwark", "2024-01-06")
            .Run("southwark", "Southwark", "2024-01-13")
            .Run("bushy", "Bushy Park", "2024-01-20")
            .Volunteer("sheffield", "sheffield", "2024-01-27")
            .Run("swansea", "Swansea Bay", "2024-02-03"), "Snakes");

        Assert.Equal(10, challenge.Items.Count);
        // Southwark counts once, sheffield comes from volunteering, and Swansea Bay is the third;
        // Bushy Park fills nothing.
        Assert.Equal(new[] { true, true, true, false, false, false, false, false, false, false }, Completed(challenge));
        Assert.Equal(new DateTime(2024, 2, 3), challenge.CompletionDate);
    }

    [Fact]
    public void StayingAliveFillsThreeDistinctBVenuesThenThreeG()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Run("gunnersbury", "Gunnersbury", "2024-01-20")
            .Volunteer("brockwell", "brockwell", "2024-01-27")
            .Run("richmond", "Richmond Park", "2024-02-03")
            .Run("bromley", "Bromley", "2024-02-10")
            .Run("burgess", "Burgess", "2024-02-17"), "Staying Alive");

        Assert.Equal(new[] { "B", "B", "B", "G", "G", "G" }, challenge.Items.Select(x => x.Left));
        // Bushy Park, brockwell and Bromley fill the three B items, so Burgess on 17 February adds
        // nothing; Gunnersbury fills the first G.
        Assert.Equal(new[] { true, true, true, true, false, false }, Completed(challenge));
        Assert.StartsWith("Gunnersbury\n", challenge.Items[3].Centre);
        // Bromley on 10 February is the latest date that filled an item.
        Assert.Equal(new DateTime(2024, 2, 10), challenge.CompletionDate);
    }

    [Fact]
    public void StopwatchBingoFillsSlotsBySecondsOfRunTimes()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", "21:14")
            .Run("bushy", "Bushy Park", "2024-01-13", "20:00")
            .Volunteer("richmond", "Richmond Park", "2024-01-20")
            .Run("bushy", "Bushy Park", "2024-01-27", "1:02:59")
            .Run("bushy", "Bushy Park", "2024-02-03", "25:14"), "Stopwatch Bingo");

        Assert.Equal(60, challenge.Items.Count);
        // Seconds of 14, 00, 59 and 14 fill three slots, with item 14 filled twice; 59 on 27
        // January is the last new one.
        Assert.Equal(new[] { "00", "14", "59" }, challenge.Items.Where(x => x.IsComplete).Select(x => x.Left));
        Assert.Equal(2, challenge.Items[14].ItemCount);
        Assert.Equal(new DateTime(2024, 1, 27), challenge.CompletionDate);
    }

    [Fact]
    public void TheFullPontyMatchesOnlyTheNamedVenuesExactly()
    {
        var challenge = Build(new RunnerBuilder()
            .Run("pontefract", "Pontefract", "2024-01-06")
            .Run("pontefract", "Pontefract", "2024-01-13")
            .Volunteer("pontypool", "Pontypool", "2024-01-20")
            .Run("pontypriddpark", "Pontypridd Park", "2024-01-27")
            .Run("pontybala", "pont y bala", "2024-02-03"), "The Full Ponty");

        var items = challenge.Items.ToDictionary(x => x.Left, x => x.IsComplete);
        Assert.Equal(4, items.Count);
        Assert.True(items["Pontefract"]);
        Assert.True(items["Pontypool"]);
        // Pontypridd Park is not the name Pontypridd, and pont y bala differs from Pont y Bala in
        // case, so neither matches.
        Assert.False(items["Pontypridd"]);
        Assert.False(items["Pont y Bala"]);
        // A filled item's centre reads Completed with the date of its first visit.
        Assert.Equal("Completed\n06 Jan 2024", challenge.Items.Single(x => x.Left == "Pontefract").Centre);
        // The Pontypool volunteering on 20 January is the last item filled.
        Assert.Equal(new DateTime(2024, 1, 20), challenge.CompletionDate);
    }
}
