// The servers' stand-in: the app's API, https://functions-host.example/api/..., answered under
// /functions-host.example/api/. This file maps every group and answers news, events and their
// records, athletes' activities and volunteering, the searches, surveys and reports; the other
// FunctionsApi.*.cs files answer reviews, users and planners, challenges and leagues.

using System.Globalization;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static partial class FunctionsApi
{
    public const string Prefix = "/functions-host.example/api";

    public static void Map(WebApplication app, DataStore store)
    {
        var api = app.MapGroup(Prefix);

        MapNews(api, store);
        MapEvents(api, store);
        MapAthletes(api, store);
        MapSearches(api, store);
        MapSurveysAndReports(api, store);
        MapReviews(api, store);
        MapUsers(api, store);
        MapChallenges(api, store);
        MapLeagues(api, store);
    }

    private static void MapNews(RouteGroupBuilder api, DataStore store)
    {
        // GetNewsItems, and GetLatestNewsItem with ?latest=true.
        api.MapGet("/news", (bool? latest) =>
        {
            var news = store.News.OrderByDescending(x => x.CreatedDate).Select(Mapping.ToNewsItem).ToList();
            if (latest == true)
            {
                return news.Any() ? Answers.Ok(news.First()) : Answers.NotFound("News item");
            }

            return Answers.Ok(news, new Paging { MoreItems = false });
        });
    }

    private static void MapEvents(RouteGroupBuilder api, DataStore store)
    {
        // GetEvent: the course details, in the language asked for when a translation exists.
        api.MapGet("/events/{eventId:int}", (int eventId, string locale) =>
        {
            if (!store.Events.TryGetValue(eventId, out var evt))
            {
                return Answers.NotFound("Event");
            }

            var runs = store.ResultsByEvent[eventId];
            var translation = evt.Translations.FirstOrDefault(x => x.Language == locale);
            var finishes = runs.SelectMany(x => x.Finishers).ToList();

            return Answers.Ok(new EventData
            {
                EventId = evt.Id.ToString(CultureInfo.InvariantCulture),
                Summary = translation?.Summary ?? evt.Summary,
                Description = translation?.Description ?? evt.Description,
                MapUrl = evt.MapUrl,
                StartDate = evt.FirstRunDate,
                StartTime = evt.StartTime,
                Facilities = evt.Facilities,
                Cafe = evt.Cafe,
                DirectionsByPublicTransport = evt.DirectionsByPublicTransport,
                DirectionsOnFoot = evt.DirectionsOnFoot,
                DirectionsByCar = evt.DirectionsByCar,
                Records = finishes
                    .GroupBy(x => x.Runner.Gender)
                    .OrderBy(x => x.Key)
                    .Select(x => x.OrderBy(f => f.Time).ThenBy(f => f.Date).First())
                    .Select(x => new CourseRecord { AthleteName = x.Runner.Name, AthleteId = x.Runner.Barcode, Date = x.Date, Time = x.Time })
                    .ToList(),
                Language = translation != null
                    ? new Language { Code = translation.Language, IsDefault = false, Translations = new List<Translation> { new() { Language = "en" } } }
                    : new Language { Code = "en", IsDefault = true, Translations = evt.Translations.Select(x => new Translation { Language = x.Language }).ToList() },
                AverageRunners = Average(runs.Select(x => x.Finishers.Count)),
                AverageVolunteers = Average(runs.Select(x => x.Volunteers.Count))
            });
        });

        // GetAgeGradeRecordsForEvent: each athlete's best age grade at the event, best first.
        api.MapGet("/events/{eventId:int}/records/agegrade", (int eventId) =>
        {
            if (!store.Events.ContainsKey(eventId))
            {
                return Answers.NotFound("Event");
            }

            var records = store.ResultsByEvent[eventId]
                .SelectMany(x => x.Finishers)
                .GroupBy(x => x.Runner.Barcode)
                .Select(x => x.OrderByDescending(f => f.AgeGrade).First())
                .OrderByDescending(x => x.AgeGrade)
                .Select((x, i) => new AgeGradeSummary { AthleteName = x.Runner.Name, AthleteId = x.Runner.Barcode, Time = x.Time, AgeGrade = x.AgeGrade, Position = i + 1 })
                .ToList();
            return Answers.Ok(records);
        });

        // GetAgeCategoryRecordsForEvent: the fastest run in each age category at the event.
        api.MapGet("/events/{eventId:int}/records/agecategory", (int eventId) =>
        {
            if (!store.Events.TryGetValue(eventId, out var evt))
            {
                return Answers.NotFound("Event");
            }

            var records = store.ResultsByEvent[eventId]
                .SelectMany(x => x.Finishers)
                .GroupBy(x => x.Runner.AgeCategory)
                .OrderBy(x => x.Key, StringComparer.Ordinal)
                .Select(x => x.OrderBy(f => f.Time).ThenBy(f => f.Date).First())
                .Select(x => new AgeCategoryRecord
                {
                    RunNumber = x.Run.RunNumber,
                    Date = x.Date,
                    AgeCategory = x.Runner.AgeCategory,
                    AthleteId = x.Runner.Barcode,
                    AthleteName = x.Runner.Name,
                    Time = x.Time,
                    AgeGrade = x.AgeGrade.ToString("0.00", CultureInfo.InvariantCulture) + "%",
                    ClubName = store.ClubName(x.Runner),
                    EventType = evt.IsJunior ? 1 : 0
                })
                .ToList();
            return Answers.Ok(records);
        });

        // GetFastestAthletesForEvent: each athlete's best time, all or one gender (filter Male or Female).
        api.MapGet("/events/{eventId:int}/fastest", (int eventId, string filter) =>
        {
            if (!store.Events.ContainsKey(eventId))
            {
                return Answers.NotFound("Event");
            }

            var finishes = store.ResultsByEvent[eventId]
                .SelectMany(x => x.Finishers)
                .Where(x => string.IsNullOrWhiteSpace(filter) || string.Equals(x.Runner.Gender, filter, StringComparison.OrdinalIgnoreCase));
            return Answers.Ok(Mapping.FastestAthletes(finishes, store, eventId).Take(100).ToList());
        });

        // GetClubResultsForEvent: the fastest run of each member of a club (group) at the event.
        api.MapGet("/events/{eventId:int}/groups/{groupId}", (int eventId, string groupId) =>
        {
            if (!store.Events.ContainsKey(eventId))
            {
                return Answers.NotFound("Event");
            }

            if (!store.Clubs.ContainsKey(groupId))
            {
                return Answers.NotFound("Group");
            }

            var finishes = store.ResultsByEvent[eventId].SelectMany(x => x.Finishers).Where(x => x.Runner.ClubId == groupId);
            return Answers.Ok(Mapping.FastestAthletes(finishes, store, eventId));
        });
    }

    private static void MapAthletes(RouteGroupBuilder api, DataStore store)
    {
        // GetActivities: a runner's runs and volunteering since a date (all of them without one),
        // with the role totals and volunteer credits over all time.
        api.MapGet("/athletes/{barcode}/activities", (string barcode) => Activities(store, barcode, DateTime.MinValue));
        api.MapGet("/athletes/{barcode}/activities/{startDate}", (string barcode, string startDate) =>
            Answers.TryPathDate(startDate, out var date) ? Activities(store, barcode, date) : Answers.BadRequest("The date must be yyyyMMdd"));

        // GetVolunteer: a runner's volunteering since a date.
        api.MapGet("/volunteers/{barcode}", (string barcode) => Volunteering(store, barcode, DateTime.MinValue));
        api.MapGet("/volunteers/{barcode}/{startDate}", (string barcode, string startDate) =>
            Answers.TryPathDate(startDate, out var date) ? Volunteering(store, barcode, date) : Answers.BadRequest("The date must be yyyyMMdd"));
    }

    private static IResult Activities(DataStore store, string barcode, DateTime since)
    {
        if (!store.Runners.TryGetValue(barcode, out var runner))
        {
            return Answers.NotFound("Athlete");
        }

        var volunteering = store.VolunteeringOf(barcode);
        return Answers.Ok(new GetActivitiesResponse
        {
            Name = runner.Name,
            HomeEventId = runner.HomeEventId,
            VolunteerCredits = volunteering.Select(x => x.Date).Distinct().Count(),
            Runs = store.FinishesOf(barcode).Where(x => x.Date >= since).OrderByDescending(x => x.Date).Select(Mapping.ToResultSummary).ToList(),
            Volunteers = volunteering.Where(x => x.Date >= since).OrderByDescending(x => x.Date).Select(Mapping.ToVolunteerSummary).ToList(),
            VolunteerRoles = volunteering
                .GroupBy(x => x.Role.Name)
                .Select(x => new VolunteerRole { Name = x.Key, Count = x.Count() })
                .OrderByDescending(x => x.Count)
                .ThenBy(x => x.Name)
                .ToList()
        });
    }

    private static IResult Volunteering(DataStore store, string barcode, DateTime since)
    {
        if (!store.Runners.ContainsKey(barcode))
        {
            return Answers.NotFound("Athlete");
        }

        return Answers.Ok(store.VolunteeringOf(barcode).Where(x => x.Date >= since).OrderByDescending(x => x.Date).Select(Mapping.ToVolunteerSummary).ToList());
    }

    private static void MapSearches(RouteGroupBuilder api, DataStore store)
    {
        // SearchAthletes: by barcode, or by a part of the name.
        api.MapGet("/athletes", (string search) =>
        {
            var term = (search ?? string.Empty).Trim();
            if (term.Length == 0)
            {
                return Answers.Ok(new List<ValsanonerLookup>());
            }

            // A barcode may come as it is printed, A100001.
            if (term.Length > 1 && char.ToUpperInvariant(term[0]) == 'A' && term.Skip(1).All(char.IsDigit))
            {
                term = term.Substring(1);
            }

            var found = store.Runners.Values
                .Where(x => x.Barcode == term
                            || x.Name.Contains(term, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.LastName).ThenBy(x => x.FirstName)
                .Take(20)
                .Select(x => new ValsanonerLookup
                {
                    AthleteID = x.Barcode,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    HomeRunID = x.HomeEventId,
                    HomeRunShortName = store.Events.TryGetValue(x.HomeEventId, out var home) ? home.ShortName : null,
                    CountryCode = store.Events.TryGetValue(x.HomeEventId, out var homeEvent) ? homeEvent.CountryCode : 0,
                    CanBeAdded = true
                })
                .ToList();
            return Answers.Ok(found);
        });

        // SearchGroups: clubs by a part of the name; an empty search lists them all.
        api.MapGet("/groups", (string search) =>
        {
            var term = (search ?? string.Empty).Trim();
            var found = store.Clubs.Values
                .Where(x => x.Name.Contains(term, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.Name)
                .Select(x => new ClubLookup { Id = x.Id, Name = x.Name, CanBeAdded = true })
                .ToList();
            return Answers.Ok(found);
        });
    }

    private static void MapSurveysAndReports(RouteGroupBuilder api, DataStore store)
    {
        // CreateEventSurvey: kept for the run.
        api.MapPost("/events/{eventId:int}/surveys", (int eventId, CreateEventSurveyRequest request, HttpRequest http) =>
        {
            var user = Answers.SignedInUser(http);
            if (user == null)
            {
                return Answers.Unauthorised();
            }

            if (!store.Events.ContainsKey(eventId))
            {
                return Answers.NotFound("Event");
            }

            lock (store)
            {
                store.Surveys.Add(new SurveyRecord
                {
                    EventId = eventId,
                    UserId = user,
                    CreatedDate = DateTime.UtcNow,
                    Dogs = request.Dogs,
                    Buggies = request.Buggies,
                    Toilets = request.Toilets,
                    Terrain = request.Terrain,
                    Elevation = request.Elevation,
                    Laps = request.Laps
                });
            }

            return Answers.Ok<object>(null);
        });

        // Not called by the app: reads back the surveys kept for an event.
        api.MapGet("/events/{eventId:int}/surveys", (int eventId) =>
        {
            lock (store)
            {
                return Answers.Ok(store.Surveys.Where(x => x.EventId == eventId).ToList());
            }
        });

        // ReportItem: kept for the run.
        api.MapPost("/reports", (ReportReviewRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, request.UserId);
            if (refusal != null)
            {
                return refusal;
            }

            if (string.IsNullOrWhiteSpace(request.ItemId))
            {
                return Answers.BadRequest("Say which item is reported");
            }

            lock (store)
            {
                store.Reports.Add(new ReportRecord
                {
                    Type = request.Type,
                    ItemId = request.ItemId,
                    UserId = request.UserId,
                    Message = request.Message,
                    CreatedDate = DateTime.UtcNow
                });
            }

            return Answers.Ok<object>(null);
        });

        // Not called by the app: reads back the reports kept.
        api.MapGet("/reports", () =>
        {
            lock (store)
            {
                return Answers.Ok(store.Reports.ToList());
            }
        });
    }

    private static int Average(IEnumerable<int> counts)
    {
        var list = counts.ToList();
        return list.Count == 0 ? 0 : (int)Math.Round(list.Average(), MidpointRounding.AwayFromZero);
    }
}
