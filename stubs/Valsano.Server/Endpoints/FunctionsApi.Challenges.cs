// The servers' stand-in: the app's API, custom challenges. A challenge lives under its owner's id
// (/challenges/{userId}/{challengeId}); the public ones are listed with a search, an order and a
// cursor; users subscribe and unsubscribe; an update must name the version it changes.

using System.Net;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static partial class FunctionsApi
{
    private static void MapChallenges(RouteGroupBuilder api, DataStore store)
    {
        // GetChallenges: the public challenges, ordered by downloads, subscribers, created-date or
        // recently-updated.
        api.MapGet("/challenges", (string userId, string cursor, int? limit, string orderBy, string search) =>
        {
            lock (store)
            {
                var term = (search ?? string.Empty).Trim();
                var challenges = store.Challenges.Values
                    .Where(x => x.Privacy == 1)
                    .Where(x => term.Length == 0
                                || x.Name.Contains(term, StringComparison.OrdinalIgnoreCase)
                                || (x.Description ?? string.Empty).Contains(term, StringComparison.OrdinalIgnoreCase)
                                || (x.Username ?? string.Empty).Contains(term, StringComparison.OrdinalIgnoreCase));

                var ordered = orderBy switch
                {
                    "subscribers" => challenges.OrderByDescending(x => x.Subscribers.Count),
                    "created-date" => challenges.OrderByDescending(x => x.CreatedDate),
                    "recently-updated" => challenges.OrderByDescending(x => x.UpdatedDate),
                    _ => challenges.OrderByDescending(x => x.Downloads)
                };

                var (page, paging) = Answers.Page(ordered.ThenBy(x => x.Name), cursor, limit ?? 10);
                return Answers.Ok(page.Select(x => Mapping.ToChallenge(x, userId)).ToList(), paging);
            }
        });

        // GetSubscribedChallenges: the user's own challenges and those they subscribe to.
        api.MapGet("/users/{userId}/challenges", (string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var challenges = store.Challenges.Values
                    .Where(x => x.UserId == userId || x.Subscribers.Contains(userId))
                    .OrderBy(x => x.CreatedDate)
                    .Select(x => Mapping.ToChallenge(x, userId))
                    .ToList();
                return Answers.Ok(challenges);
            }
        });

        // GetChallenge.
        api.MapGet("/challenges/{userId}/{challengeId}", (string userId, string challengeId) =>
        {
            lock (store)
            {
                var challenge = FindChallenge(store, userId, challengeId);
                return challenge == null ? Answers.NotFound("Challenge") : Answers.Ok(Mapping.ToChallenge(challenge, userId));
            }
        });

        // CreateChallenge.
        api.MapPost("/challenges", (CreateUpdateChallengeRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, request.UserId) ?? CheckChallenge(request);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var now = DateTime.UtcNow;
                var challenge = new ChallengeRecord
                {
                    Id = Guid.NewGuid().ToString(),
                    UserId = request.UserId,
                    CreatedDate = now,
                    Version = 1
                };
                Apply(challenge, request, now);
                store.Challenges[challenge.Id] = challenge;
                return Answers.Ok(new CreateChallengeResponse { Id = challenge.Id });
            }
        });

        // UpdateChallenge: refused when CurrentVersion is not the version kept.
        api.MapPut("/challenges/{userId}/{challengeId}", (string userId, string challengeId, CreateUpdateChallengeRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId) ?? CheckChallenge(request);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var challenge = FindChallenge(store, userId, challengeId);
                if (challenge == null)
                {
                    return Answers.NotFound("Challenge");
                }

                if (request.CurrentVersion != challenge.Version)
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "This challenge was changed on another device; sync your challenges and try again");
                }

                Apply(challenge, request, DateTime.UtcNow);
                challenge.Version++;
                return Answers.Ok(new UpdateChallengeResponse { Version = challenge.Version });
            }
        });

        // DeleteChallenge.
        api.MapDelete("/challenges/{userId}/{challengeId}", (string userId, string challengeId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                return store.Challenges.Remove(FindChallenge(store, userId, challengeId)?.Id ?? string.Empty)
                    ? Answers.Ok<object>(null)
                    : Answers.NotFound("Challenge");
            }
        });

        // SubscribeToChallenge: each new subscriber counts as a download.
        api.MapPost("/challenges/{userId}/{challengeId}/subscribers", (string userId, string challengeId, SubscribeToChallengeRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, request.UserId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var challenge = FindChallenge(store, userId, challengeId);
                if (challenge == null)
                {
                    return Answers.NotFound("Challenge");
                }

                if (challenge.Privacy != 1 && challenge.UserId != request.UserId)
                {
                    return Answers.Fail(HttpStatusCode.Forbidden, "This challenge is private");
                }

                if (!challenge.Subscribers.Contains(request.UserId))
                {
                    challenge.Subscribers.Add(request.UserId);
                    challenge.Downloads++;
                }

                return Answers.Ok<object>(null);
            }
        });

        // UnsubscribeFromChallenge.
        api.MapDelete("/challenges/{userId}/{challengeId}/subscribers/{subscriberId}", (string userId, string challengeId, string subscriberId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, subscriberId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var challenge = FindChallenge(store, userId, challengeId);
                if (challenge == null)
                {
                    return Answers.NotFound("Challenge");
                }

                challenge.Subscribers.Remove(subscriberId);
                return Answers.Ok<object>(null);
            }
        });
    }

    private static ChallengeRecord FindChallenge(DataStore store, string userId, string challengeId)
    {
        return store.Challenges.TryGetValue(challengeId ?? string.Empty, out var challenge) && challenge.UserId == userId ? challenge : null;
    }

    private static IResult CheckChallenge(CreateUpdateChallengeRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Name))
        {
            return Answers.BadRequest("A challenge needs a name");
        }

        return request.Items == null || request.Items.Count == 0 ? Answers.BadRequest("A challenge needs at least one item") : null;
    }

    private static void Apply(ChallengeRecord challenge, CreateUpdateChallengeRequest request, DateTime now)
    {
        challenge.Name = request.Name.Trim();
        challenge.Description = request.Description;
        challenge.Type = request.Type;
        challenge.Items = request.Items.ToList();
        challenge.CountryFilter = request.CountryFilter ?? new List<string>();
        challenge.LimitToEventTypes = request.LimitToEventTypes ?? new List<int>();
        challenge.Privacy = request.Privacy;
        challenge.Username = request.Username ?? challenge.Username;
        challenge.UpdatedDate = now;
    }
}
