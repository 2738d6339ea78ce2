// The servers' stand-in: the app's API, leagues. A league's code is its id, 12 characters as the
// app asks; its standings are computed from the players' runs in each game week (see
// Api/LeagueTable.cs). The list shows the public leagues still running or yet to start, and with
// includeRecent those that ended in the last 90 days.

using System.Net;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static partial class FunctionsApi
{
    private const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private static void MapLeagues(RouteGroupBuilder api, DataStore store)
    {
        // GetLeagues.
        api.MapGet("/leagues", (bool? includeRecent, int? limit, string cursor) =>
        {
            lock (store)
            {
                var today = store.Today;
                var leagues = store.Leagues.Values
                    .Where(x => x.IsPublic)
                    .Where(x => LeagueTable.EndDate(x) > today || (includeRecent == true && LeagueTable.EndDate(x) > today.AddDays(-90)))
                    .OrderByDescending(x => x.StartDate)
                    .ThenBy(x => x.Name);

                var (page, paging) = Answers.Page(leagues, cursor, limit ?? 10);
                return Answers.Ok(page.Select(x => LeagueTable.Standings(x, store)).ToList(), paging);
            }
        });

        // GetLeague, by its code.
        api.MapGet("/leagues/{code}", (string code) =>
        {
            lock (store)
            {
                return store.Leagues.TryGetValue(code.ToUpperInvariant(), out var league)
                    ? Answers.Ok(LeagueTable.Standings(league, store))
                    : Answers.NotFound("League");
            }
        });

        // CreateLeague: the creator is its first player.
        api.MapPost("/leagues", (CreateLeagueRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, request.UserId);
            if (refusal != null)
            {
                return refusal;
            }

            if (string.IsNullOrWhiteSpace(request.Name) || request.Name.Trim().Length > 30)
            {
                return Answers.BadRequest("League name must not be empty and no more than 30 characters");
            }

            if (request.TotalWeeks < 1 || request.TotalWeeks > 52)
            {
                return Answers.BadRequest("A league lasts from 1 to 52 weeks");
            }

            if (string.IsNullOrWhiteSpace(request.AthleteBarcode))
            {
                return Answers.BadRequest("Choose the runner who plays");
            }

            lock (store)
            {
                var now = DateTime.UtcNow;
                var league = new LeagueRecord
                {
                    Id = NewLeagueCode(store),
                    Name = request.Name.Trim(),
                    Description = request.Description,
                    CreatedBy = request.AthleteName,
                    CreatedByUserId = request.UserId,
                    TotalGameWeeks = request.TotalWeeks,
                    IsPublic = request.IsPublic,
                    // The app sends the local midnight of the first Sunday in UTC, which may fall on
                    // the Saturday evening: the nearest midnight is the start.
                    StartDate = request.StartDate.AddHours(12).Date,
                    LastUpdateDate = now,
                    Players = new List<LeaguePlayerRecord>
                    {
                        new() { Barcode = request.AthleteBarcode, Name = request.AthleteName, UserId = request.UserId, JoinDate = now }
                    }
                };
                store.Leagues[league.Id] = league;
                return Answers.Ok(LeagueTable.Standings(league, store));
            }
        });

        // JoinLeague.
        api.MapPost("/leagues/{code}/players", (string code, JoinLeagueRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, request.UserId);
            if (refusal != null)
            {
                return refusal;
            }

            if (string.IsNullOrWhiteSpace(request.AthleteBarcode))
            {
                return Answers.BadRequest("Choose the runner who plays");
            }

            lock (store)
            {
                if (!store.Leagues.TryGetValue(code.ToUpperInvariant(), out var league))
                {
                    return Answers.NotFound("League");
                }

                if (LeagueTable.EndDate(league) <= store.Today)
                {
                    return Answers.BadRequest("This league has finished");
                }

                if (league.Players.Any(x => x.UserId == request.UserId))
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "You are already in this league");
                }

                league.Players.Add(new LeaguePlayerRecord
                {
                    Barcode = request.AthleteBarcode,
                    Name = request.AthleteName,
                    UserId = request.UserId,
                    JoinDate = DateTime.UtcNow
                });
                league.LastUpdateDate = DateTime.UtcNow;
                return Answers.Ok(LeagueTable.Standings(league, store));
            }
        });

        // LeaveLeague: a league with no players left ends.
        api.MapDelete("/leagues/{code}/players/{userId}", (string code, string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                if (!store.Leagues.TryGetValue(code.ToUpperInvariant(), out var league))
                {
                    return Answers.NotFound("League");
                }

                if (league.Players.RemoveAll(x => x.UserId == userId) == 0)
                {
                    return Answers.NotFound("Player");
                }

                league.LastUpdateDate = DateTime.UtcNow;
                if (league.Players.Count == 0)
                {
                    store.Leagues.Remove(league.Id);
                }

                return Answers.Ok<object>(null);
            }
        });
    }

    private static string NewLeagueCode(DataStore store)
    {
        string code;
        do
        {
            code = new string(Enumerable.Range(0, 12).Select(_ => CodeLetters[Random.Shared.Next(CodeLetters.Length)]).ToArray());
        }
        while (store.Leagues.ContainsKey(code));

        return code;
    }
}
