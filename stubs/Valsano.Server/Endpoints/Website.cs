// The servers' stand-in: the events' website. Each country's site (the ValsanoCountry urls, e.g.
// https://www.valsano.org.uk) is answered under /{its host}/ with an event's results by run number,
// its event history, its future roster and its weekly not-valsano results; the global site
// https://www.valsano.com under /www.valsano.com/ with a club's weekly results and the weekly
// statistics. The pages are HTML in the shape the parsers in Valsano.Website/src read, built
// from the store.

using System.Globalization;
using System.Net;
using System.Text;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static class Website
{
    public const string GlobalHost = "www.valsano.com";
    private const int RosterWeeks = 4;

    public static void Map(WebApplication app, DataStore store)
    {
        foreach (var country in store.Countries)
        {
            var site = app.MapGroup("/" + country.Host);

            site.MapGet("/{name}/results/{runNumber:int}", (string name, int runNumber) =>
                WithEvent(store, country, name, evt =>
                {
                    var run = store.Result(evt.Id, runNumber);
                    return run == null ? Results.NotFound() : Page($"{evt.ShortName} results", ResultsPage(store, country, run));
                }));

            site.MapGet("/{name}/results/eventhistory", (string name) =>
                WithEvent(store, country, name, evt => Page($"{evt.ShortName} event history", EventHistoryPage(store, evt))));

            site.MapGet("/{name}/futureroster", (string name) =>
                WithEvent(store, country, name, evt => Page($"{evt.ShortName} future roster", RosterPage(store, evt))));

            site.MapGet("/{name}/notvalsano", (string name) =>
                WithEvent(store, country, name, evt => Page($"{evt.ShortName} not-valsano results", NotValsanoPage(store, country, evt))));
        }

        var global = app.MapGroup("/" + GlobalHost);

        global.MapGet("/results/consolidatedclub", (string clubNum, string eventdate) =>
        {
            if (clubNum == null || !store.Clubs.TryGetValue(clubNum, out var club))
            {
                return Results.NotFound();
            }

            if (!DateTime.TryParseExact(eventdate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return Results.BadRequest();
            }

            return Page($"{club.Name} results on {Dmy(date)}", ClubResultsPage(store, club, date));
        });

        global.MapGet("/statistics", (int? country) => Page("Weekly statistics", StatisticsPage(store, country ?? 0)));
    }

    /// <summary>Runs the page for an event of this country's site; another country's event is not found.</summary>
    private static IResult WithEvent(DataStore store, Country country, string name, Func<EventInfo, IResult> page)
    {
        var evt = store.FindEvent(name);
        return evt == null || evt.CountryCode != country.Id ? Results.NotFound() : page(evt);
    }

    private static IResult Page(string title, string body)
    {
        var html = $"<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>{Encode(title)}</title></head>\n<body>\n{body}</body>\n</html>\n";
        return Results.Content(html, "text/html; charset=utf-8");
    }

    /// <summary>Read by ValsanoResultsParser: the number from the h3, a row a finisher with data attributes, then the volunteers' links.</summary>
    private static string ResultsPage(DataStore store, Country country, RunResult run)
    {
        var evt = run.Event;
        var heading = evt.IsJunior && !evt.ShortName.Contains("junior") ? evt.ShortName + " junior" : evt.ShortName;
        var html = new StringBuilder();
        html.AppendLine($"<h1>{Encode(heading)}</h1>");
        html.AppendLine($"<h3><span class=\"format-date\">{Dmy(run.Date)}</span> | #{run.RunNumber}</h3>");
        html.AppendLine($"<p>{run.Finishers.Count} finishers and {run.Volunteers.Count} volunteers.</p>");
        html.AppendLine("<table class=\"Results-table\">");
        html.AppendLine("<thead><tr><th>Position</th><th>Name</th><th>Gender</th><th>Age group</th><th>Club</th><th>Time</th></tr></thead>");
        html.AppendLine("<tbody>");
        foreach (var finish in run.Finishers)
        {
            var runner = finish.Runner;
            var achievement = finish.IsFirstTimer ? "First Timer!" : finish.IsPB ? "New PB!" : string.Empty;
            html.Append("<tr class=\"Results-table-row\"")
                .Append(Data("name", runner.Name))
                .Append(Data("agegroup", runner.AgeCategory))
                .Append(Data("club", store.ClubName(runner)))
                .Append(Data("gender", runner.Gender))
                .Append(Data("position", finish.Position))
                .Append(Data("runs", finish.TotalRuns))
                .Append(Data("vols", finish.TotalVolunteers))
                .Append(Data("agegrade", finish.AgeGrade.ToString("0.00", CultureInfo.InvariantCulture)))
                .Append(Data("achievement", achievement))
                .Append(Data("pb", Times.Format(finish.BestTime)))
                .Append(Data("genderposition", finish.GenderPosition))
                .Append('>')
                .Append($"<td class=\"Results-table-td--position\">{finish.Position}</td>")
                .Append($"<td class=\"Results-table-td--name\">{AthleteLink(country, evt, runner)}</td>")
                .Append($"<td class=\"Results-table-td--gender\">{Encode(runner.Gender)} {finish.GenderPosition}</td>")
                .Append($"<td class=\"Results-table-td--agegroup\">{Encode(runner.AgeCategory)}</td>")
                .Append($"<td class=\"Results-table-td--club\">{Encode(store.ClubName(runner))}</td>")
                .Append($"<td class=\"Results-table-td--time\">{Times.Format(finish.Time)}</td>")
                .AppendLine("</tr>");
        }

        html.AppendLine("</tbody>");
        html.AppendLine("</table>");
        if (run.Volunteers.Any())
        {
            html.AppendLine($"<p class=\"volunteers\">Thanks to the volunteers: {string.Join(", ", run.Volunteers.Select(x => x.Runner).Distinct().Select(x => AthleteLink(country, evt, x)))}</p>");
        }

        return html.ToString();
    }

    /// <summary>Read by ValsanoEventHistoryParser: a row a run with its number, date, finishers and volunteers.</summary>
    private static string EventHistoryPage(DataStore store, EventInfo evt)
    {
        var html = new StringBuilder();
        html.AppendLine($"<h1>{Encode(evt.ShortName)} event history</h1>");
        html.AppendLine("<table class=\"Results-table\">");
        html.AppendLine("<thead><tr><th>Run</th><th>Date</th><th>Finishers</th><th>Volunteers</th></tr></thead>");
        html.AppendLine("<tbody>");
        foreach (var run in store.ResultsByEvent[evt.Id].OrderByDescending(x => x.RunNumber))
        {
            html.Append("<tr class=\"Results-table-row\"")
                .Append(Data("number", run.RunNumber))
                .Append(Data("date", run.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                .Append(Data("finishers", run.Finishers.Count))
                .Append(Data("volunteers", run.Volunteers.Count))
                .Append('>')
                .Append($"<td>{run.RunNumber}</td><td>{Dmy(run.Date)}</td><td>{run.Finishers.Count}</td><td>{run.Volunteers.Count}</td>")
                .AppendLine("</tr>");
        }

        html.AppendLine("</tbody>");
        html.AppendLine("</table>");
        return html.ToString();
    }

    /// <summary>Read by ValsanoVolunteerPositionsParser: the contact address, a date a column, a role a row.</summary>
    private static string RosterPage(DataStore store, EventInfo evt)
    {
        var dates = store.Schedules[evt.Id].NextDates(RosterWeeks);
        var email = $"{evt.Name}@valsano.com";
        var html = new StringBuilder();
        html.AppendLine($"<h1>{Encode(evt.ShortName)} future roster</h1>");
        html.AppendLine($"<p>To volunteer, email <a href=\"mailto:{Encode(email)}\">{Encode(email)}</a></p>");
        html.AppendLine("<table>");
        html.Append("<tr><th>Role</th>");
        foreach (var date in dates)
        {
            html.Append($"<th>{Dmy(date)}</th>");
        }

        html.AppendLine("</tr>");
        foreach (var role in store.Roles)
        {
            html.Append($"<tr><td>{Encode(role.Name)}</td>");
            foreach (var date in dates)
            {
                var names = store.Roster
                    .Where(x => x.Event.Id == evt.Id && x.Date == date && x.Role.Name == role.Name)
                    .Select(x => x.Runner.Name);
                html.Append($"<td>{Encode(string.Join(", ", names))}</td>");
            }

            html.AppendLine("</tr>");
        }

        html.AppendLine("</table>");
        return html.ToString();
    }

    /// <summary>
    /// Read by NotValsanoResultParser: a header row, then a row a run with data attributes and six
    /// cells (position, name, age group, club, runs, time). The week shown is the latest with runs
    /// by the runners whose home event this is.
    /// </summary>
    private static string NotValsanoPage(DataStore store, Country country, EventInfo evt)
    {
        var entries = store.Runners.Values
            .Where(x => x.HomeEventId == evt.Id)
            .SelectMany(runner => runner.NotValsano.Select(entry => (Runner: runner, entry.Date, Time: Times.Parse(entry.Time))))
            .ToList();
        var weekEnd = entries.Any() ? WeekEndingSunday(entries.Max(x => x.Date)) : WeekEndingSunday(DateTime.UtcNow.Date);
        var week = entries.Where(x => x.Date > weekEnd.AddDays(-7) && x.Date <= weekEnd).OrderBy(x => x.Time).ToList();

        var html = new StringBuilder();
        html.AppendLine($"<h1>{Encode(evt.ShortName)}: not-valsano results for the week to {Dmy(weekEnd)}</h1>");
        html.AppendLine("<table>");
        html.AppendLine("<tr><th>Position</th><th>Name</th><th>Age group</th><th>Club</th><th>Runs</th><th>Time</th></tr>");
        for (var i = 0; i < week.Count; i++)
        {
            var (runner, date, time) = week[i];
            var runs = store.FinishesOf(runner.Barcode).Count;
            html.Append("<tr")
                .Append(Data("name", runner.Name))
                .Append(Data("agegroup", runner.AgeCategory))
                .Append(Data("agegrade", AgeGrade.Of(time, runner.Gender, runner.AgeCategory, false).ToString("0.00", CultureInfo.InvariantCulture)))
                .Append(Data("gender", runner.Gender))
                .Append(Data("club", store.ClubName(runner)))
                .Append(Data("performances", runs))
                .Append(Data("date", date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                .Append('>')
                .Append($"<td>{i + 1}</td><td>{AthleteLink(country, evt, runner)}</td><td>{Encode(runner.AgeCategory)}</td>")
                .Append($"<td>{Encode(store.ClubName(runner))}</td><td>{runs}</td><td>{Times.Format(time)}</td>")
                .AppendLine("</tr>");
        }

        html.AppendLine("</table>");
        return html.ToString();
    }

    /// <summary>Read by ValsanoClubResultsParser: a section for each event the club's members ran on the date.</summary>
    private static string ClubResultsPage(DataStore store, Club club, DateTime date)
    {
        var html = new StringBuilder();
        html.AppendLine($"<h1>{Encode(club.Name)}: results on {Dmy(date)}</h1>");
        var runs = store.ResultsByEvent.Values
            .SelectMany(x => x)
            .Where(x => x.Date == date.Date && x.Finishers.Any(f => f.Runner.ClubId == club.Id))
            .OrderBy(x => x.Event.ShortName);
        foreach (var run in runs)
        {
            var country = store.CountryOf(run.Event);
            html.Append("<div class=\"club-event\"")
                .Append(Data("name", run.Event.Name))
                .Append(Data("shortname", run.Event.ShortName))
                .Append(Data("number", run.RunNumber))
                .Append(Data("athletes", run.Finishers.Count))
                .AppendLine(">");
            html.AppendLine($"<h2>{Encode(run.Event.ShortName)} #{run.RunNumber}</h2>");
            html.AppendLine("<table>");
            html.AppendLine("<tr><th>Name</th><th>Position</th><th>Gender position</th><th>Time</th></tr>");
            foreach (var finish in run.Finishers.Where(x => x.Runner.ClubId == club.Id))
            {
                html.AppendLine($"<tr><td>{AthleteLink(country, run.Event, finish.Runner)}</td><td>{finish.Position}</td><td>{finish.GenderPosition}</td><td>{Times.Format(finish.Time)}</td></tr>");
            }

            html.AppendLine("</table>");
            html.AppendLine("</div>");
        }

        return html.ToString();
    }

    /// <summary>
    /// Read by ValsanoStatisticsParser: a row a weekend, oldest first, with the events held and the
    /// finishers and volunteers at them; country 0 counts every country.
    /// </summary>
    private static string StatisticsPage(DataStore store, int countryCode)
    {
        var weekends = store.ResultsByEvent.Values
            .SelectMany(x => x)
            .Where(x => countryCode == 0 || x.Event.CountryCode == countryCode)
            .GroupBy(x => x.Date.DayOfWeek == DayOfWeek.Sunday ? x.Date.AddDays(-1) : x.Date)
            .OrderBy(x => x.Key);

        var html = new StringBuilder();
        html.AppendLine("<h1>Weekly statistics</h1>");
        html.AppendLine("<table>");
        html.AppendLine("<tr><th>Date</th><th>Events</th><th>Athletes</th><th>Volunteers</th></tr>");
        foreach (var weekend in weekends)
        {
            html.AppendLine($"<tr><td>{Dmy(weekend.Key)}</td><td>{Thousands(weekend.Count())}</td><td>{Thousands(weekend.Sum(x => x.Finishers.Count))}</td><td>{Thousands(weekend.Sum(x => x.Volunteers.Count))}</td></tr>");
        }

        html.AppendLine("</table>");
        return html.ToString();
    }

    /// <summary>A date as the website writes it, e.g. 12/12/2026, whatever the machine's culture.</summary>
    private static string Dmy(DateTime date) => date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    private static string Thousands(int number) => number.ToString("N0", CultureInfo.InvariantCulture);

    private static DateTime WeekEndingSunday(DateTime date) => date.AddDays((7 - (int)date.DayOfWeek) % 7);

    private static string AthleteLink(Country country, EventInfo evt, Runner runner) =>
        $"<a href=\"{country?.Url}/{evt.Name}/athletehistory/?athleteNumber={runner.Barcode}\">{Encode(runner.Name)}</a>";

    private static string Data(string key, object value) =>
        $" data-{key}=\"{Encode(Convert.ToString(value, CultureInfo.InvariantCulture))}\"";

    private static string Encode(string text) => WebUtility.HtmlEncode(text ?? string.Empty);
}
