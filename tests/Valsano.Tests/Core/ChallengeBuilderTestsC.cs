/*
 * Checks that challenges built by CoreHarness fill their slots correctly for a runner assembled
 * with RunnerBuilder. Built-in challenges are built by name; custom challenges are first
 * registered with the ChallengeManager. Each test builds one challenge and checks its items'
 * completion flags, Centre text, Left labels or ItemCount values, and the challenge's
 * CompletionDate. Custom cases must register the challenge before building, because the build
 * finds it by name.
 */
using Valsano.Common;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class ChallengeBuilderTestsC
{
    private const string CustomName = "My Custom Challenge";

    /// <summary>
    /// Returns the items' IsComplete flags in slot order, so one bool array can check every slot at
    /// once.
    /// </summary>
    private static bool[] Completed(ValsanoChallenge challenge) => challenge.Items.Select(x => x.IsComplete).ToArray();

    /// <summary>
    /// Title and Value get the same text, which the tests use for prefixes, dates, times and region
    /// codes.
    /// </summary>
    private static CustomChallengeItem Item(ChallengeItemType type, string value) => new() { Title = value, Value = value, Type = type };

    /// <summary>
    /// Registers the custom challenge on a new CoreHarness and builds it by CustomName, so each
    /// registration is seen only by that one build.
    /// </summary>
    private static ValsanoChallenge BuildCustom(ValsanonerDetailed runner, CustomChallengeType type, params CustomChallengeItem[] items)
    {
        var harness = new CoreHarness();
        harness.ChallengeManager.AddOrUpdateCustomChallenge(new CustomChallenge
        {
            Id = "C0FFEE00-0000-0000-0000-000000000001",
            Name = CustomName,
            Type = type,
            Items = items.ToList()
        });

        return harness.Build(runner, CustomName);
    }

    [Fact]
    public void TouristFillsOneSlotPerDistinctVenueWithItsFirstVisit()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-05-04")
            .Run("richmond", "Richmond Park", "2024-05-11")
            .Volunteer("wimbledon", "Wimbledon Common", "2024-05-25")
            .Run("bushy", "Bushy Park", "2024-06-01")
            .Build();

        var challenge = new CoreHarness().Build(runner, "Tourist");

        // Three of the 20 slots fill. Slot 0 keeps Bushy Park's first visit, 4 May, not 1 June.
        // Slot 2 is the Wimbledon volunteering, so volunteering counts as a visit.
        Assert.Equal(20, challenge.Items.Count);
        Assert.Equal(3, challenge.Items.Count(x => x.IsComplete));
        Assert.Equal("Bushy Park\n04 May 2024", challenge.Items[0].Centre);
        Assert.Equal("Wimbledon Common\n25 May 2024", challenge.Items[2].Centre);
        // CompletionDate is the date of the last slot filled, 25 May, although 17 slots stay
        // empty.
        Assert.Equal(new DateTime(2024, 5, 25), challenge.CompletionDate);
    }

    [Fact]
    public void TouristStreakRestartsAfterTheEarlierEntryOfARepeatedVenue()
    {
        // Bushy Park is visited on 4 and 18 May, so the run of distinct venues can only start
        // after the 4 May entry, at Richmond Park.
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-05-04")
            .Run("richmond", "Richmond Park", "2024-05-11")
            .Run("bushy", "Bushy Park", "2024-05-18")
            .Run("wimbledon", "Wimbledon Common", "2024-05-25")
            .Run("cardiff", "Cardiff", "2024-06-01")
            .Run("malahide", "Malahide", "2024-06-08")
            .Run("albertmelbourne", "Albert Melbourne", "2024-06-15")
            .Build();

        var challenge = new CoreHarness().Build(runner, "Tourist Streak");

        Assert.All(challenge.Items, x => Assert.True(x.IsComplete));
        // Slots follow that run in order: Richmond Park, then Bushy Park on 18 May, with Malahide
        // fifth.
        Assert.Equal("Richmond Park\n11 May 2024", challenge.Items[0].Centre);
        Assert.Equal("Bushy Park\n18 May 2024", challenge.Items[1].Centre);
        Assert.Equal("Malahide\n08 Jun 2024", challenge.Items[4].Centre);
        // Completion takes Malahide's date, 8 Jun, so the Albert Melbourne run on 15 Jun does not
        // move it.
        Assert.Equal(new DateTime(2024, 6, 8), challenge.CompletionDate);
    }

    [Fact]
    public void ValsanoNeedsADifferentEventForTheSecondRAndIgnoresCase()
    {
        var runner = new RunnerBuilder()
            .Run("richmond", "Richmond Park", "2024-01-06")
            .Run("richmond", "Richmond Park", "2024-01-13")
            .Run("roundhay", "Roundhay", "2024-01-20")
            .Run("albertmelbourne", "Albert Melbourne", "2024-01-27")
            .Run("nonsuch", "nonsuch", "2024-02-03")
            .Build();

        var challenge = new CoreHarness().Build(runner, "Valsano");

        // Five runs meet four of the seven slots (1, 2, 4 and 6). The lower-case 'nonsuch' short
        // name still counts.
        Assert.Equal(new[] { false, true, true, false, true, false, true }, Completed(challenge));
        // Slot 2 takes the 6 Jan Richmond Park run. Slot 4 takes Roundhay rather than the 13 Jan
        // Richmond Park repeat.
        Assert.Equal("Richmond Park\n06 Jan 2024", challenge.Items[2].Centre);
        Assert.Equal("Roundhay\n20 Jan 2024", challenge.Items[4].Centre);
    }

    [Fact]
    public void ValsanoObsessiveCountsEachYearThatReachesAThreshold()
    {
        // Weekly Bushy Park runs: 50 from 1 Jan 2022, 30 from 7 Jan 2023 and 29 from 6 Jan 2024.
        // Each year's runs stay inside that calendar year.
        var builder = new RunnerBuilder();
        foreach (var (start, count) in new[] { (new DateTime(2022, 1, 1), 50), (new DateTime(2023, 1, 7), 30), (new DateTime(2024, 1, 6), 29) })
        {
            for (var i = 0; i < count; i++)
            {
                builder.Run("bushy", "Bushy Park", start.AddDays(7 * i).ToString("yyyy-MM-dd"));
            }
        }

        var challenge = new CoreHarness().Build(builder.Build(), "Valsano Obsessive");

        // The first slot counts 2022 and 2023, which both reach 30 runs. 2024 stops at 29 and is
        // left out.
        Assert.Equal(new[] { 2, 1, 1 }, challenge.Items.Select(x => x.ItemCount));
        // A year's 30th run is at i = 29, which is 203 days after the start. That gives 23 Jul
        // 2022 and 29 Jul 2023, each paired with its year.
        Assert.Equal("2022\n23 Jul 2022\n2023\n29 Jul 2023", challenge.Items[0].Centre);
        // 10 Dec 2022 is 1 Jan 2022 plus 49 weeks, the date of the 50th and last 2022 run.
        Assert.Equal(new DateTime(2022, 12, 10), challenge.CompletionDate);
    }

    [Fact]
    public void VoluntaryFillsOneSlotPerTimeVolunteered()
    {
        var runner = new RunnerBuilder().Build();
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Timekeeper", Times = 3 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Marshal", Times = 2 });

        var challenge = new CoreHarness().Build(runner, "Voluntary");

        // One slot is filled per time volunteered, 3 + 2 = 5. Marshal's two slots come before
        // Timekeeper's three, although Timekeeper is added first.
        Assert.Equal(20, challenge.Items.Count);
        Assert.Equal(5, challenge.Items.Count(x => x.IsComplete));
        Assert.Equal(new[] { "Marshal", "Marshal", "Timekeeper", "Timekeeper", "Timekeeper" }, challenge.Items.Take(5).Select(x => x.Centre));
    }

    [Fact]
    public void VolunteerOfAllTradesCountsEachRoleOnce()
    {
        var runner = new RunnerBuilder().Build();
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Timekeeper", Times = 3 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Marshal", Times = 1 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Timekeeper", Times = 2 });

        var challenge = new CoreHarness().Build(runner, "Volunteer of All Trades");

        // Timekeeper appears in two summaries but counts once, so two of the ten slots are met.
        // Order() keeps the check independent of slot positions.
        Assert.Equal(10, challenge.Items.Count);
        Assert.Equal(2, challenge.Items.Count(x => x.IsComplete));
        Assert.Equal(new[] { "Marshal", "Timekeeper" }, challenge.Items.Where(x => x.IsComplete).Select(x => x.Centre).Order());
    }

    [Fact]
    public void VolunteerRatioCompletesEachPercentUpToCreditsOverRuns()
    {
        // Twenty weekly runs from 6 Jan 2024 and five volunteering days in early 2023, all before
        // the first run.
        var builder = new RunnerBuilder();
        for (var i = 0; i < 20; i++)
        {
            builder.Run("bushy", "Bushy Park", new DateTime(2024, 1, 6).AddDays(7 * i).ToString("yyyy-MM-dd"));
        }
        for (var i = 0; i < 5; i++)
        {
            builder.Volunteer("richmond", "Richmond Park", new DateTime(2023, 1, 7).AddDays(7 * i).ToString("yyyy-MM-dd"));
        }
        var runner = builder.Build();
        // VolunteerCredits is set directly on the built runner.
        runner.VolunteerCredits = 1;

        var challenge = new CoreHarness().Build(runner, "Volunteer Ratio");

        // With one credit against 20 runs, only the first five of the ten slots are expected to be
        // met.
        Assert.Equal(new[] { true, true, true, true, true, false, false, false, false, false }, Completed(challenge));
    }

    [Fact]
    public void VolunteerRatioIsFullWhenVolunteeringWithoutAnyRuns()
    {
        // With no runs there is nothing to divide by. Every slot is expected to be met rather than
        // the build failing.
        var runner = new RunnerBuilder().Volunteer("richmond", "Richmond Park", "2024-01-06").Build();
        runner.VolunteerCredits = 1;

        var challenge = new CoreHarness().Build(runner, "Volunteer Ratio");

        Assert.All(challenge.Items, x => Assert.True(x.IsComplete));
    }

    [Fact]
    public void VolunteerTouristCountsDistinctVolunteeringVenuesOnly()
    {
        var runner = new RunnerBuilder()
            .Volunteer("bushy", "Bushy Park", "2024-05-04")
            .Volunteer("unset", "UNSET", "2024-05-11")
            .Volunteer("richmond", "Richmond Park", "2024-05-18")
            .Run("wimbledon", "Wimbledon Common", "2024-05-25")
            .Volunteer("bushy", "Bushy Park", "2024-06-01")
            .Build();

        var challenge = new CoreHarness().Build(runner, "Volunteer Tourist");

        // Two of the ten slots are met. The UNSET entry, the Wimbledon run and the repeat Bushy
        // Park volunteering add nothing.
        Assert.Equal(10, challenge.Items.Count);
        Assert.Equal(2, challenge.Items.Count(x => x.IsComplete));
        // Bushy Park keeps its first date, 4 May. Completion is 18 May, when Richmond Park filled
        // the second slot.
        Assert.Equal("Bushy Park\n04 May 2024", challenge.Items[0].Centre);
        Assert.Equal("Richmond Park\n18 May 2024", challenge.Items[1].Centre);
        Assert.Equal(new DateTime(2024, 5, 18), challenge.CompletionDate);
    }

    [Fact]
    public void WeWereHereCountsDistinctDefunctVenuesOnly()
    {
        var runner = new RunnerBuilder()
            .Run("fulhampalace", "Fulham Palace", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Run("newfarm", "New Farm", "2024-01-20")
            .Run("nowhere", "Nowhere", "2024-01-27")
            .Volunteer("fulhampalace", "Fulham Palace", "2024-02-03")
            .Build();

        var challenge = new CoreHarness().Build(runner, "We Were Here");

        // Single() also checks there is exactly one item. Its count of 1 is Fulham Palace alone:
        // Bushy Park, New Farm and Nowhere add nothing, and neither does the later volunteering at
        // Fulham Palace.
        var item = challenge.Items.Single();
        Assert.Equal(1, item.ItemCount);
        Assert.Equal("Fulham Palace\n06 Jan 2024", item.Centre);
        // Completion takes the first visit's date, not the 3 Feb volunteering.
        Assert.Equal(new DateTime(2024, 1, 6), challenge.CompletionDate);
    }

    [Fact]
    public void WorldTouristHasOneSlotPerActiveCountryCountingItsVenues()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Run("albertmelbourne", "Albert Melbourne", "2024-02-03")
            .Run("cardiff", "Cardiff", "2024-03-02")
            .Run("bushy", "Bushy Park", "2024-03-09")
            .Run("nowhere", "Nowhere", "2024-04-06")
            .Build();

        var challenge = new CoreHarness().Build(runner, "World Tourist");

        // There is one slot per country, labelled AUS, GBR and IRL. IRL is listed even though
        // nothing was visited there.
        Assert.Equal(new[] { "AUS", "GBR", "IRL" }, challenge.Items.Select(x => x.Left));
        // GBR counts 2, for Bushy Park and Cardiff. The repeat Bushy Park run adds nothing, and
        // Nowhere counts toward no country.
        Assert.Equal(new[] { 1, 2, 0 }, challenge.Items.Select(x => x.ItemCount));
        // 3 Feb is when the second country gets its first venue. Cardiff on 2 Mar raises GBR's
        // count but not the date.
        Assert.Equal(new DateTime(2024, 2, 3), challenge.CompletionDate);
    }

    [Fact]
    public void CustomNameStartsWithAndDateEqualsEachTakeAnUnusedEvent()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2023-12-25")
            .Run("richmond", "Richmond Park", "2024-01-06")
            .Run("nowhere", "Nowhere", "2024-12-25")
            .Build();

        var challenge = BuildCustom(runner, CustomChallengeType.Custom,
            Item(ChallengeItemType.NameStartsWith, "b"),
            Item(ChallengeItemType.NameStartsWith, "b"),
            Item(ChallengeItemType.NameStartsWith, "W"),
            Item(ChallengeItemType.DateEquals, "25/12"),
            Item(ChallengeItemType.DateEquals, "25/12"));

        // The first 'b' item matches Bushy Park despite the case difference. The second 'b' finds
        // no other B event, and 'W' finds nothing.
        Assert.Equal(new[] { true, false, false, true, false }, Completed(challenge));
        Assert.Equal("Bushy Park\n25 Dec 2023", challenge.Items[0].Centre);
        // The Bushy Park run also meets the first DateEquals item, so an event used by one item
        // type can serve another. The second '25/12' item stays unmet, and the Nowhere run on 25
        // Dec 2024 does not fill it.
        Assert.Equal("Bushy Park\n25 Dec 2023", challenge.Items[3].Centre);
    }

    [Fact]
    public void CustomTimeFasterThanIsStrictAndInRegionHonoursTheSubRegion()
    {
        // The fourth argument is the finish time.
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", "20:00")
            .Run("cardiff", "Cardiff", "2024-01-13", "30:00")
            .Run("albertmelbourne", "Albert Melbourne", "2024-01-20", "19:59")
            .Build();

        var challenge = BuildCustom(runner, CustomChallengeType.Custom,
            Item(ChallengeItemType.TimeFasterThan, "20:00"),
            Item(ChallengeItemType.InRegion, "97-12"),
            Item(ChallengeItemType.InRegion, "3"),
            Item(ChallengeItemType.InRegion, "42"));

        // Bushy Park's time of exactly 20:00 is not faster than 20:00, so the time item goes to
        // Albert Melbourne's 19:59. '97-12' is met by Cardiff, '3' by Albert Melbourne again, and
        // '42' by no run.
        Assert.Equal(new[] { true, true, true, false }, Completed(challenge));
        Assert.Equal("Albert Melbourne\n20 Jan 2024", challenge.Items[0].Centre);
        Assert.Equal("Cardiff\n13 Jan 2024", challenge.Items[1].Centre);
        Assert.Equal("Albert Melbourne\n20 Jan 2024", challenge.Items[2].Centre);
        // Completion is 20 Jan, the latest date among the met items.
        Assert.Equal(new DateTime(2024, 1, 20), challenge.CompletionDate);
    }

    [Fact]
    public void CustomAllListsLiveFiveKLocationsMatchingEveryFilterType()
    {
        var runner = new RunnerBuilder()
            .Run("wimbledon", "Wimbledon Common", "2024-01-06")
            .Run("richmond", "Richmond Park", "2024-01-13")
            .Run("fulhampalace", "Fulham Palace", "2024-01-20")
            .Run("bushy-juniors", "Bushy Park juniors", "2024-01-21", eventType: EventType.JuniorValsano)
            .Build();

        var challenge = BuildCustom(runner, CustomChallengeType.CustomAll,
            Item(ChallengeItemType.NameStartsWith, "B"),
            Item(ChallengeItemType.NameStartsWith, "f"),
            Item(ChallengeItemType.NameStartsWith, "W"),
            Item(ChallengeItemType.InRegion, "97-8"));

        // CustomAll lists locations, not the given items. Richmond Park matches no prefix, and
        // Fulham Palace is left out even though it matches 'f'.
        Assert.Equal(new[] { "Bushy Park", "Wimbledon Common" }, challenge.Items.Select(x => x.Left));
        // Bushy Park stays unmet because the only Bushy visit was the junior event. Wimbledon
        // Common's 6 Jan run meets its slot and sets the completion date.
        Assert.Equal(new[] { false, true }, Completed(challenge));
        Assert.Equal(new DateTime(2024, 1, 6), challenge.CompletionDate);
    }

    [Fact]
    public void RetiredStartsWithChallengeIsMigratedToCustomItemsThatBuild()
    {
        var harness = new CoreHarness();
        var custom = new CustomChallenge
        {
            Id = "C0FFEE00-0000-0000-0000-000000000002",
            Name = CustomName,
            Type = CustomChallengeType.StartsWith,
            Items = [new CustomChallengeItem { Title = "B", Value = "B" }, new CustomChallengeItem { Title = "Z", Value = "Z" }]
        };
        harness.ChallengeManager.AddOrUpdateCustomChallenge(custom);
        var runner = new RunnerBuilder().Run("bushy", "Bushy Park", "2024-01-06").Build();

        var challenge = harness.Build(runner, CustomName);

        // Building rewrites the registered object itself: its type becomes Custom and each item
        // becomes NameStartsWith.
        Assert.Equal(CustomChallengeType.Custom, custom.Type);
        Assert.All(custom.Items, x => Assert.Equal(ChallengeItemType.NameStartsWith, x.Type));
        // After the migration, 'B' is met by the Bushy Park run and 'Z' by nothing.
        Assert.Equal(new[] { true, false }, Completed(challenge));
    }
}
