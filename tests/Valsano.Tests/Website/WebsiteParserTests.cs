/*
 * Checks each website parser, taken from ValsanoParserFactory by the model type it produces,
 * against a small hand-written HTML or JSON page. The tests cover header-row skipping, dropping
 * rows with too few cells, ordering, date and time parsing, and the default values given to blank
 * or missing cells. The last test goes through ValsanoWebsite with a fake client, checking the URL
 * it requests and that a thrown fetch becomes a failed response.
 */
using Valsano.Common;
using Valsano.Website;

namespace Valsano.Tests.Website;

public class WebsiteParserTests
{
    /// <summary>
    /// A new factory is made for each parse, and GetParser picks the parser by the requested result
    /// type T.
    /// </summary>
    private static T Parse<T>(string page) => new ValsanoParserFactory().GetParser<T>().Parse(page);

    [Fact]
    public void NotValsanoResultsSkipTheFirstRowDropShortRowsAndRankByTime()
    {
        // The first row is the header even with td cells; parsed, it would be a zero-time leader.
        var page = """
            <table>
            <tr><td>Pos</td><td>Athlete</td><td></td><td></td><td></td><td>Time</td></tr>
            <tr data-name="Ann" data-date="2024-03-02"><td>1</td><td><a href="/r/?athleteNumber=11">Ann</a></td><td></td><td></td><td></td><td>25:00</td></tr>
            <tr data-name="Bob"><td>2</td><td><a href="/r/?athleteNumber=22">Bob</a></td><td></td><td></td><td></td><td>20:00</td></tr>
            <tr data-name="Short"><td>3</td><td>Short</td></tr>
            <tr data-name="Cat"><td>4</td><td><a href="/r/?athleteNumber=33">Cat</a></td><td></td><td></td><td></td><td>22:00</td></tr>
            </table>
            """;

        // The two-cell "Short" row is dropped. The remaining runners are ranked by time, not by
        // the Pos cell: Bob 20:00, then Cat 22:00, then Ann 25:00.
        var results = Parse<NotValsanoEvent>(page).Results.ToList();

        Assert.Equal(new[] { "Bob", "Cat", "Ann" }, results.Select(x => x.Name));
        // Positions are renumbered 1 to 3 in time order, so Bob, who is 2 in the Pos cell, becomes
        // 1.
        Assert.Equal(new[] { 1, 2, 3 }, results.Select(x => x.Position));
        // The barcode is the athleteNumber query value from Bob's link.
        Assert.Equal("22", results[0].Barcode);
        // Only Ann's row has a data-date, and after sorting she is at index 2.
        Assert.Equal(new DateTime(2024, 3, 2), results[2].Date);
    }

    [Fact]
    public void DetailedAthleteWalksPbsFromOldestKeepingJuniorApartAndJudgesJuniorByAge()
    {
        // Builds a seven-cell run row: event link, dd/MM/yyyy date, run link carrying the run
        // number, position, time, age grade and an optional assisted marker.
        static string Run(string slug, string date, int runNumber, string time, string assisted = "") =>
            $"""<tr><td><a href="https://www.valsano.org.uk/{slug}/">{slug}</a></td><td>{date}</td><td><a href="https://www.valsano.org.uk/{slug}/results/{runNumber}/">{runNumber}</a></td><td>7</td><td>{time}</td><td>55.5%</td><td>{assisted}</td></tr>""";

        // Two filler tables come first, so the run rows sit in the third table.
        var table = "<table><tbody><tr><td>x</td></tr></tbody></table>";
        var page = "<p>Most recently ran in JM11-14 age category</p><p>Most recent age category was JM11-14</p>"
            + table + table + "<table><tbody>"
            + Run("bushy", "09/03/2024", 105, "24:30", "Assisted")
            + Run("bushy-juniors", "03/03/2024", 52, "12:30")
            + "<tr><td>broken</td></tr>"
            + Run("bushy", "02/03/2024", 104, "24:00")
            + Run("bushy-juniors", "25/02/2024", 51, "12:00")
            + Run("bushy", "24/02/2024", 103, "25:00")
            + "</tbody></table>";

        // Walking oldest first: bushy 25:00 is a PB, juniors 12:00 is a PB kept apart from adult
        // runs, and bushy 24:00 beats 25:00. Juniors 12:30 and bushy 24:30 are not PBs. The
        // one-cell "broken" row yields no run, leaving five runs.
        var athlete = Parse<ValsanonerDetailed>(page);
        var runs = athlete.AllValsanos;

        // The page's age category is JM11-14, and the runner is expected to be judged a junior
        // from it.
        Assert.True(athlete.IsJunior);
        Assert.Equal("JM11-14", athlete.AgeCategory);
        // Newest first; the junior 12:00 must not hide the adult 24:00 PB.
        Assert.Equal(new[] { false, false, true, true, true }, runs.Select(x => x.PB));
        Assert.Equal(EventType.JuniorValsano, runs[1].EventType);
        Assert.Equal(EventType.Valsano, runs[0].EventType);
        Assert.Equal(105, runs[0].RunNumber);
        Assert.Equal("bushy", runs[0].Name);
        // The base URL is the scheme and host taken from the event link, with the event slug
        // dropped.
        Assert.Equal("https://www.valsano.org.uk", runs[0].BaseUrl);
        Assert.Equal(new DateTime(2024, 3, 9), runs[0].Date);
        // The "Assisted" text in the last cell sets IsAssisted, and a blank cell leaves it false.
        Assert.True(runs[0].IsAssisted);
        Assert.False(runs[2].IsAssisted);

        // A page with an adult category and no tables still parses, giving no runs rather than an
        // error.
        var adult = Parse<ValsanonerDetailed>("<p>Most recently ran in SM18-19 age category</p>");
        Assert.False(adult.IsJunior);
        Assert.Empty(adult.AllValsanos);
    }

    [Fact]
    public void AthleteSummaryReadsRecentRunsSummariesAndTellsActivityTablesApartByCellCount()
    {
        var page = """
            <h2>Jane SMITH</h2>
            <table><tbody>
            <tr><td><a href="https://www.valsano.org.uk/bushy/">bushy</a></td><td><a href="https://www.valsano.org.uk/bushy/results/612/">02/03/2024</a></td><td>3</td><td>9</td><td>21:30</td><td>61.2%</td></tr>
            </tbody></table>
            <table><tbody>
            <tr><td><a href="https://www.valsano.org.uk/bushy/">Bushy Park</a></td><td>12</td><td>2</td><td>5</td><td>00:21:30</td><td></td></tr>
            </tbody></table>
            <table><tbody><tr><td></td><td>4</td></tr><tr><td>Timekeeper</td><td>2</td></tr></tbody><tfoot><tr><td>Total</td><td>6</td></tr></tfoot></table>
            <table><tbody><tr><td>09/03/2024</td><td>00:25:10</td><td>Hilly Park</td></tr></tbody></table>
            <table><tbody><tr><td>7</td><td>04/03/2024</td><td>10/03/2024</td><td>2</td><td>00:23:05</td></tr></tbody></table>
            """;

        var athlete = Parse<Valsanoner>(page);

        Assert.Equal("Jane SMITH", athlete.Name);
        // The run number 612 comes from the results link on the date cell, and the name is the
        // slug from the event link.
        var recent = Assert.Single(athlete.RecentValsanos);
        Assert.Equal(612, recent.RunNumber);
        Assert.Equal("bushy", recent.Name);
        Assert.Equal(new DateTime(2024, 3, 2), recent.Date);
        // The position is taken from the fourth cell, 9, not from the third cell, 3.
        Assert.Equal(9, recent.OverallPosition);
        Assert.Equal(new TimeSpan(0, 21, 30), recent.Time);
        var summary = Assert.Single(athlete.EventSummaries);
        // The summary name is the link slug "bushy", not the link text "Bushy Park". Its time is
        // written in hours form, 00:21:30.
        Assert.Equal("bushy", summary.Name);
        Assert.Equal(12, summary.Runs);
        Assert.Equal(new TimeSpan(0, 21, 30), summary.Time);
        // A blank role cell is read as "Unknown".
        Assert.Equal(new[] { "Unknown", "Timekeeper" }, athlete.VolunteerSummaries.Select(x => x.Role));
        // Six is both the footer Total and the sum of the body counts, 4 plus 2.
        Assert.Equal(6, athlete.VolunteerCredits);
        var freedom = Assert.Single(athlete.FreedomRunSummaries);
        // The three-cell table is read as freedom runs, with its third cell as the short name.
        Assert.Equal("Hilly Park", freedom.ShortName);
        Assert.Equal(new TimeSpan(0, 25, 10), freedom.Time);
        var notValsano = Assert.Single(athlete.NotValsanoSummaries);
        // The five-cell table is read as other events, with its first cell as the week and its
        // last cell as the best time.
        Assert.Equal(7, notValsano.Week);
        Assert.Equal(new TimeSpan(0, 23, 5), notValsano.BestTime);
    }

    [Fact]
    public void AthleteSearchSplitsTheLabelBeforeTheBarcodeAndBlankGivesNone()
    {
        // In the label "Jane Mary Smith (A123)", the part before the barcode is split at the first
        // space: "Jane" is the first name and "Mary Smith" the last name.
        var lookup = Assert.Single(Parse<ValsanonerLookups>("""[{"Id":"123","Label":"Jane Mary Smith (A123)"}]""").Valsanoners);

        Assert.Equal("123", lookup.AthleteID);
        Assert.Equal("Jane", lookup.FirstName);
        Assert.Equal("Mary Smith", lookup.LastName);
        // Input holding only whitespace gives an empty list rather than an error.
        Assert.Empty(Parse<ValsanonerLookups>(" ").Valsanoners);
    }

    [Fact]
    public void AthleteSimpleSplitsTheHeadingAtTheFirstSpace()
    {
        // Only the first h2 is used, so the later "Other" heading is ignored.
        var lookup = Parse<ValsanonerLookup>("<div><h2>Jane Mary Smith</h2></div><h2>Other</h2>");

        Assert.Equal("Jane", lookup.FirstName);
        Assert.Equal("Mary Smith", lookup.LastName);
    }

    [Fact]
    public void ClubSearchKeepsTheWholeLabelAsTheName()
    {
        // Unlike athlete labels, the parenthesised part stays in the club's name.
        var club = Assert.Single(Parse<ClubLookups>("""[{"Id":"1832","Label":"Serpentine RC (London)"}]""").Clubs);

        Assert.Equal("1832", club.Id);
        Assert.Equal("Serpentine RC (London)", club.Name);
    }

    [Fact]
    public void LocationsDropUnknownCountriesAndReadSeriesAndAvailability()
    {
        var feed = """
            {"events":{"features":[
            {"id":1,"geometry":{"coordinates":[-0.335,51.41]},"properties":{"eventname":"bushy","EventShortName":"Bushy Park","countrycode":97,"seriesid":1,"unavailable":false}},
            {"id":2,"geometry":{"coordinates":[-0.33,51.4]},"properties":{"eventname":"bushy-juniors","EventShortName":"Bushy Park juniors","countrycode":97,"seriesid":2,"unavailable":true}},
            {"id":3,"geometry":{"coordinates":[1.0,2.0]},"properties":{"eventname":"nowhere","EventShortName":"Nowhere","countrycode":999,"seriesid":1,"unavailable":false}}
            ]}}
            """;

        // Coordinates are read in [longitude, latitude] order. The entry with country code 999 is
        // dropped.
        var locations = Parse<IDictionary<string, ValsanoLocation>>(feed);

        Assert.Equal(new[] { "bushy", "bushy-juniors" }, locations.Keys.OrderBy(x => x));
        var bushy = locations["bushy"];
        Assert.Equal(51.41, bushy.Position.Latitude);
        Assert.Equal(-0.335, bushy.Position.Longitude);
        // In this feed, country code 97 gives the UK country.
        Assert.Equal("UK", bushy.ValsanoCountry.Name);
        Assert.Equal(LocationStatus.Live, bushy.Status);
        Assert.Equal(EventType.Valsano, bushy.ValsanoType);
        // An unavailable flag of true gives Private status, and series id 2 gives a junior event.
        Assert.Equal(LocationStatus.Private, locations["bushy-juniors"].Status);
        Assert.Equal(EventType.JuniorValsano, locations["bushy-juniors"].ValsanoType);
    }

    [Fact]
    public void SpecialEventsTakeNamesFromTheHeaderAndReadLinkBlankOrMissingCells()
    {
        var page = """
            <table>
            <tr><th>Event</th><th>Region</th><th>Christmas Day</th><th>New Year's Day</th></tr>
            <tr><td><a href='https://www.valsano.org.uk/bushy/'>Bushy Park</a></td><td>London</td><td><a href='https://www.valsano.org.uk/bushy/'>09:00</a></td><td></td></tr>
            <tr><td><a href='https://www.valsano.org.uk/hilly/'>Hilly</a></td><td>Kent</td><td><a href='https://www.valsano.org.uk/hilly/'></a></td><td><a href='https://www.valsano.org.uk/hilly/'>10:00</a></td></tr>
            </table>
            """;

        // Event names are slugs from the first link, and the special-event names come from the
        // third and fourth header cells.
        var events = Parse<ValsanoSpecialEvents>(page).Events.ToList();

        Assert.Equal(new[] { "bushy", "hilly" }, events.Select(x => x.Name));
        Assert.Equal("Christmas Day", events[0].SpecialEvent1Name);
        Assert.Equal("New Year's Day", events[0].SpecialEvent2Name);
        // The empty New Year's Day cell reads as "X".
        Assert.Equal(("09:00", "X"), (events[0].SpecialEvent1Value, events[0].SpecialEvent2Value));
        // A link with no text reads as "Unknown".
        Assert.Equal(("Unknown", "10:00"), (events[1].SpecialEvent1Value, events[1].SpecialEvent2Value));

        // One special-event column: rows have no fourth cell, and none is read.
        var single = Assert.Single(Parse<ValsanoSpecialEvents>(
            "<tr><th>Event</th><th>Region</th><th>Christmas Day</th></tr><tr><td><a href='https://www.valsano.org.uk/bushy/'>Bushy</a></td><td>London</td><td></td></tr>").Events);
        // With only one special-event header, the second name and value stay empty strings, while
        // the blank first cell still reads as "X".
        Assert.Equal(string.Empty, single.SpecialEvent2Name);
        Assert.Equal(("X", string.Empty), (single.SpecialEvent1Value, single.SpecialEvent2Value));
    }

    [Fact]
    public void RunNumbersReadTheThirdTableSkippingHeaderAndShortRows()
    {
        var page = """
            <table><tbody><tr><td>a</td><td>01/01/2024</td><td>1</td></tr></tbody></table>
            <table><tbody><tr><td>b</td><td>01/01/2024</td><td>2</td></tr></tbody></table>
            <table><tbody>
            <tr><th>Event</th><th>Date</th><th>Run</th></tr>
            <tr><td><a href="https://www.valsano.org.uk/bushy/results/">Bushy Park</a></td><td>02/03/2024</td><td><a href="https://www.valsano.org.uk/bushy/results/612/">612</a></td></tr>
            <tr><td>too short</td></tr>
            <tr><td><a href="https://www.valsano.org.uk/hilly/results/">Hilly</a></td><td>09/03/2024</td><td>n/a</td></tr>
            </tbody></table>
            """;

        // The header row of th cells and the one-cell row are skipped, and rows are taken only
        // from the third table.
        var runs = Parse<List<ValsanonerRecentSummary>>(page);

        Assert.Equal(new[] { "bushy", "hilly" }, runs.Select(x => x.Name));
        Assert.Equal(new DateTime(2024, 3, 2), runs[0].Date);
        // The "n/a" run cell gives run number 0.
        Assert.Equal(new[] { 612, 0 }, runs.Select(x => x.RunNumber));
    }

    [Fact]
    public void ResultsAreOrderedByPositionAnUnknownRunnerHasNoTimeAndTheVolunteersFollow()
    {
        var page = """
            <h1>Bushy Park junior</h1>
            <h3><span class="format-date">03/03/2024</span> | #52</h3>
            <table>
            <tr class="Results-table-row" data-name="Bob O&#39;Brien" data-position="2" data-genderposition="2" data-agegrade="61.5" data-runs="10" data-achievement="First Timer!" data-pb="1:02:05"><td><a href="https://x/?athleteNumber=22">Bob</a></td><td class="Results-table-td--time">12:30</td></tr>
            <tr class="Results-table-row" data-name="Unknown" data-position="3"><td>Unknown</td><td class="Results-table-td--time"></td></tr>
            <tr class="Results-table-row" data-name="Ann" data-position="1" data-achievement="New PB!"><td><a href="https://x/?athleteNumber=11">Ann</a></td><td class="Results-table-td--time">11:00</td></tr>
            </table>
            <p class="volunteers">Thanks to the volunteers: <a href="https://x/?athleteNumber=33">Cat O&#39;Neill</a>, <a href="https://x/?athleteNumber=11">Ann</a></p>
            """;

        // The number "52" is taken from "#52" in the h3, and the date from the format-date span.
        // The h1 names a junior event.
        var valsanoEvent = Parse<ValsanoEvent>(page);
        var results = valsanoEvent.Results.ToList();

        Assert.Equal("52", valsanoEvent.Number);
        Assert.Equal(EventType.JuniorValsano, valsanoEvent.EventType);
        // Finishers are sorted by data-position (Ann 1, Bob 2, Unknown 3), with HTML entities
        // decoded. Volunteers follow in the order they appear in the paragraph, even when one is
        // also a finisher.
        Assert.Equal(new[] { "Ann", "Bob O'Brien", "Unknown", "Cat O'Neill", "Ann" }, results.Select(x => x.Name));
        // Volunteers take their barcode from their link and show "-" as their position and
        // "Volunteer" as their time.
        Assert.Equal(new[] { ("33", "-", "Volunteer"), ("11", "-", "Volunteer") }, results.Skip(3).Select(x => (x.Barcode, x.FormattedPosition, x.FormattedTime)));
        Assert.Equal(("11", new TimeSpan(0, 11, 0)), (results[0].Barcode, results[0].Time));
        Assert.Equal(ValsanoResultType.JuniorAthlete, results[0].ResultType);
        // IsPB and IsFirstTimer come from the data-achievement text.
        Assert.True(results[0].IsPB);
        Assert.True(results[1].IsFirstTimer);
        Assert.False(results[1].IsPB);
        // A data-pb of 1:02:05 reads as 1 hour, 2 minutes and 5 seconds. A missing data-pb gives
        // TimeSpan.MaxValue.
        Assert.Equal((new TimeSpan(1, 2, 5), TimeSpan.MaxValue), (results[1].PB, results[2].PB));
        Assert.Equal(61.5f, results[1].AgeGrade);
        Assert.Equal(ValsanoResultType.Unknown, results[2].ResultType);
        // A blank time cell gives TimeSpan.MaxValue.
        Assert.Equal(TimeSpan.MaxValue, results[2].Time);
        // Every result, volunteers included, carries the event's date.
        Assert.All(results, x => Assert.Equal(new DateTime(2024, 3, 3), x.Date));
    }

    [Fact]
    public void EventHistoryIsNewestRunFirst()
    {
        var page = """
            <tr class="Results-table-row" data-number="1" data-date="2024-01-06" data-finishers="80" data-volunteers="12"></tr>
            <tr class="Results-table-row" data-number="2" data-date="2024-01-13" data-finishers="95" data-volunteers="10"></tr>
            """;

        var summaries = Parse<ValsanoEventHistory>(page).ResultHistorySummaries.ToList();

        // The rows are given oldest first, and the summaries come back reversed.
        Assert.Equal(new[] { 2, 1 }, summaries.Select(x => x.RunNumber));
        Assert.Equal(new DateTime(2024, 1, 13), summaries[0].Date);
        Assert.Equal((95, 10), (summaries[0].Runners, summaries[0].Volunteers));
    }

    [Fact]
    public void VolunteerRosterHasADateForEachHeaderColumnAndSkipsMisshapenRows()
    {
        var page = """
            <a href="mailto:bushy@valsano.com">Email us</a>
            <table>
            <tr><th>Role</th><th>02/03/2024</th><th>09/03/2024</th></tr>
            <tr><td>Timekeeper</td><td>Jane</td><td></td></tr>
            <tr><td>Note</td></tr>
            <tr><td>Tail &amp; Sweep</td><td> Bob </td><td>Cat</td></tr>
            </table>
            """;

        var volunteering = Parse<ValsanoVolunteering>(page);
        var rosters = volunteering.Rosters.ToList();

        // The email address comes from the mailto link.
        Assert.Equal("bushy@valsano.com", volunteering.EmailAddress);
        // Each date in the header row, after the Role column, gives one roster.
        Assert.Equal(new[] { new DateTime(2024, 3, 2), new DateTime(2024, 3, 9) }, rosters.Select(x => x.Date));
        // The one-cell "Note" row is skipped. Cell text is trimmed and entity-decoded, so " Bob "
        // becomes "Bob" and "&amp;" becomes "&".
        Assert.Equal(new[] { ("Timekeeper", "Jane"), ("Tail & Sweep", "Bob") }, rosters[0].Positions.Select(x => (x.PositionName, x.VolunteerName)));
        Assert.Equal(new[] { ("Timekeeper", ""), ("Tail & Sweep", "Cat") }, rosters[1].Positions.Select(x => (x.PositionName, x.VolunteerName)));
        // An empty volunteer cell gives an empty name and an unfilled position.
        Assert.False(rosters[1].Positions.First().IsFilled);
    }

    [Fact]
    public void StatisticsSkipTheHeaderAndDropThousandsSeparators()
    {
        var page = """
            <table>
            <tr><th>Date</th><th>Events</th><th>Athletes</th><th>Volunteers</th></tr>
            <tr><td>02/03/2024</td><td>1,234</td><td>250,321</td><td>30,000</td></tr>
            <tr><td>09/03/2024</td><td>1,240</td><td>251,000</td><td>31,500</td></tr>
            </table>
            """;

        var weeks = Parse<ValsanoStatistics>(page).WeeklyAttendance;

        Assert.Equal(new[] { new DateTime(2024, 3, 2), new DateTime(2024, 3, 9) }, weeks.Select(x => x.Date));
        // Thousands separators are removed before parsing, so "250,321" becomes 250321.
        Assert.Equal((1234, 250321, 30000), (weeks[0].Events, weeks[0].Athletes, weeks[0].Volunteers));
    }

    [Fact]
    public void ClubResultsGroupMembersByEventAndKeepAMissingTimeAsMaxValue()
    {
        var page = """
            <div class="club-event" data-name="bushy" data-shortname="Bushy Park" data-number="612" data-athletes="900">
            <table>
            <tr><th>Name</th><th>Pos</th><th>Gender pos</th><th>Time</th></tr>
            <tr><td><a href="https://www.valsano.org.uk/bushy/athletehistory/?athleteNumber=123">Jane <b>SMITH</b></a></td><td>15</td><td>3</td><td>20:05</td></tr>
            <tr><td>Bob</td><td>40</td><td></td><td></td></tr>
            </table>
            </div>
            """;

        var clubEvent = Assert.Single(Parse<ValsanoClubResults>(page).Events);
        var results = clubEvent.Results.ToList();

        // The event name, number and athlete total come from the div's data attributes. The number
        // stays a string.
        Assert.Equal(("bushy", "612", 900), (clubEvent.EventName, clubEvent.EventNumber, clubEvent.TotalAthletes));
        // Bold markup inside the name link is flattened to its text.
        Assert.Equal(new[] { "Jane SMITH", "Bob" }, results.Select(x => x.Name));
        // The barcode is the athleteNumber query value from the name link.
        Assert.Equal(("123", 15, 3, new TimeSpan(0, 20, 5)), (results[0].Barcode, results[0].Position, results[0].GenderPosition, results[0].Time));
        // Each result refers back to the same event object it was grouped under.
        Assert.Same(clubEvent, results[0].ValsanoClubEvent);
        Assert.Equal(TimeSpan.MaxValue, results[1].Time);
        // A blank gender-position cell gives 0, and a blank time cell gives TimeSpan.MaxValue.
        Assert.Equal(0, results[1].GenderPosition);
    }

    [Fact]
    public async Task WebsiteFetchesTheRunPageAndReportsAFailedFetchWithTheDefaultError()
    {
        // Returns the same minimal results page for any URL requested.
        var client = new FakeRestClient(_ => """<h3>#612</h3><tr class="Results-table-row" data-name="Ann" data-position="1"><td>Ann</td></tr>""");

        var response = await new ValsanoWebsite(client, new ValsanoParserFactory())
            .GetValsanoResultsByRunNumber("bushy", 612, "https://www.valsano.org.uk");

        // The URL is built as base URL, event name, "results" and run number, ending with a slash.
        Assert.Equal(new[] { "https://www.valsano.org.uk/bushy/results/612/" }, client.Urls);
        Assert.True(response.Success);
        Assert.Equal("612", response.Data.Number);
        Assert.Equal("Ann", Assert.Single(response.Data.Results).Name);

        // Here the client throws instead of returning a page.
        var failed = await new ValsanoWebsite(new FakeRestClient(_ => throw new HttpRequestException("down")), new ValsanoParserFactory())
            .GetValsanoResultsByRunNumber("bushy", 612, "https://www.valsano.org.uk");

        Assert.False(failed.Success);
        // A failed fetch carries the same error text as a newly constructed response.
        Assert.Equal(new ValsanoApiResponse<ValsanoEvent>().Error, failed.Error);
    }

    private sealed class FakeRestClient : IRestClient
    {
        private readonly Func<string, string> _respond;

        public FakeRestClient(Func<string, string> respond) => _respond = respond;

        /// <summary>
        /// Records every URL requested, in order, for the test to check.
        /// </summary>
        public List<string> Urls { get; } = new();

        public Task<string> Get(string url)
        {
            Urls.Add(url);
            return Task.FromResult(_respond(url));
        }
    }
}
