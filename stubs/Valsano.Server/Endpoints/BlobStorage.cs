// The servers' stand-in: the app's blob storage, https://storage-host.example/..., answered under
// /storage-host.example/. The static files are bare JSON computed from the store, answered 304
// when If-Modified-Since is not before the data's time; the news files are the markdown files in
// data/news/, and the reviews' images are those the app uploaded.

using System.Globalization;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static class BlobStorage
{
    public const string Prefix = "/storage-host.example";

    private static readonly int[] RunMilestones = { 10, 25, 50, 100, 250, 500 };
    private static readonly int[] VolunteerMilestones = { 10, 25, 50, 100, 250, 500 };

    public static void Map(WebApplication app, DataStore store)
    {
        var storage = app.MapGroup(Prefix);

        // GetCancellations.
        storage.MapGet("/static/cancellationsV2.json", (HttpContext http) => StaticFile(http, store, () =>
            store.Cancellations
                .OrderBy(x => x.Date)
                .Select(x => new ValsanoCancellation { EventNumber = x.EventNumber, Date = x.Date, Reason = x.Reason })
                .ToList()));

        // GetStats and GetEventStats: each event's latest run and its averages.
        storage.MapGet("/static/eventStatsV2.json", (HttpContext http) => StaticFile(http, store, () =>
            store.Events.Values.OrderBy(x => x.Id).Select(evt => EventStats(store, evt)).ToList()));

        // GetGeneralStats: how many runners have reached each milestone of runs and of volunteering.
        storage.MapGet("/static/generalStats.json", (HttpContext http) => StaticFile(http, store, () => new ValsanoGeneralStats
        {
            ValsanoTotals = RunMilestones
                .Select(n => new ClubMembershipTotal { NumberOfValsanos = n, NumberOfParticipants = store.Runners.Keys.Count(b => store.FinishesOf(b).Count >= n) })
                .ToList(),
            VolunteerTotals = VolunteerMilestones
                .Select(n => new ClubMembershipTotal { NumberOfValsanos = n, NumberOfParticipants = store.Runners.Keys.Count(b => store.VolunteeringOf(b).Select(x => x.Date).Distinct().Count() >= n) })
                .ToList()
        }));

        // GetSupporters.
        storage.MapGet("/static/supporters.json", (HttpContext http) => StaticFile(http, store, () =>
            store.Supporters.Select(x => new AppSupporter { Name = x.Name, Id = x.Id }).ToList()));

        // The news items' pages (NewsItem.Url), read with GetFile.
        storage.MapGet("/news/{file}", (string file) =>
        {
            var text = store.ReadDataFile(Path.Combine("news", Path.GetFileName(file)));
            return text == null ? Results.NotFound() : Results.Text(text, "text/markdown; charset=utf-8");
        });

        // The reviews' images (ReviewImage.Url and ThumbnailUrl).
        storage.MapGet("/reviews/{reviewId}/{file}", (string reviewId, string file) =>
        {
            lock (store)
            {
                var image = store.Reviews.FirstOrDefault(x => x.ReviewId == reviewId)?.Images
                    .FirstOrDefault(x => x.Id + x.FileExtension == file);
                return image == null ? Results.NotFound() : Results.Bytes(image.Bytes, image.ContentType);
            }
        });
    }

    private static ValsanoEventStats EventStats(DataStore store, EventInfo evt)
    {
        var runs = store.ResultsByEvent[evt.Id];
        return new ValsanoEventStats
        {
            EventNumber = evt.Id,
            RunNumber = runs.Count,
            // Taken the day after the latest run: the app counts the event days from this date on
            // as runs that the stats do not hold yet.
            Date = runs.LastOrDefault()?.Date.AddDays(1) ?? DateTime.MinValue,
            AverageRunners = runs.Count == 0 ? 0 : (int)Math.Round(runs.Average(x => x.Finishers.Count), MidpointRounding.AwayFromZero),
            AverageVolunteers = runs.Count == 0 ? 0 : (int)Math.Round(runs.Average(x => x.Volunteers.Count), MidpointRounding.AwayFromZero),
            StartTime = TimeSpan.ParseExact(evt.StartTime, @"hh\:mm", CultureInfo.InvariantCulture),
            SpecialEvents = evt.SpecialEvents.Select(x => new SpecialEvent
            {
                Name = x.Name,
                Date = new DateTimeOffset(x.Date.Date, TimeSpan.Zero),
                Status = x.Status switch { "On" => 1, "Off" => 2, _ => 0 }
            }).ToList()
        };
    }

    /// <summary>
    /// The file's JSON, or 304 Not Modified when the If-Modified-Since date (as the app writes it,
    /// "ddd, dd MMM yyyy HH:mm:ss GMT") is at or after the data's time.
    /// </summary>
    private static IResult StaticFile<T>(HttpContext http, DataStore store, Func<T> content)
    {
        var since = http.Request.Headers.IfModifiedSince.ToString();
        if (TryHttpDate(since, out var sinceUtc) && store.DataTime <= sinceUtc)
        {
            return Results.StatusCode(StatusCodes.Status304NotModified);
        }

        http.Response.Headers.LastModified = store.DataTime.ToString("R", CultureInfo.InvariantCulture);
        return Results.Json(content());
    }

    private static bool TryHttpDate(string text, out DateTime utc)
    {
        const DateTimeStyles styles = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
        if (DateTime.TryParseExact(text, "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture, styles, out utc))
        {
            return true;
        }

        // A day name that does not fit the date still leaves a readable date after it.
        var comma = text.IndexOf(',');
        return DateTime.TryParseExact(comma >= 0 ? text.Substring(comma + 1).Trim() : text, "dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture, styles, out utc);
    }
}
