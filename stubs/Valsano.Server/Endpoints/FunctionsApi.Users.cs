// The servers' stand-in: the app's API, users and their event planners. CreateUser and
// UpdateUser answer with an access token (a JWT whose audience is the user's id), which the app
// sends back as Authorization on the user's own calls.

using System.Net;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static partial class FunctionsApi
{
    public const string ApiHost = "functions-host.example";

    private static void MapUsers(RouteGroupBuilder api, DataStore store)
    {
        // CreateUser: a new user, with or without a username.
        api.MapPost("/users", (CreateUserRequest request) =>
        {
            lock (store)
            {
                var username = request?.Username?.Trim();
                if (UsernameTaken(store, username, null))
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "That username is already taken");
                }

                var user = new UserRecord { Id = Guid.NewGuid().ToString(), Username = string.IsNullOrEmpty(username) ? null : username };
                store.Users[user.Id] = user;
                return Answers.Ok(UserToken(user.Id));
            }
        });

        // UpdateUser: the user's own names; answers with a fresh token.
        api.MapPut("/users/{userId}", (string userId, UpdateUserRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var username = request.Username?.Trim();
                if (UsernameTaken(store, username, userId))
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "That username is already taken");
                }

                // A token from before a restart of the server is still good; its user is made again.
                if (!store.Users.TryGetValue(userId, out var user))
                {
                    user = new UserRecord { Id = userId };
                    store.Users[userId] = user;
                }

                user.Username = string.IsNullOrEmpty(username) ? user.Username : username;
                user.FirstName = request.FirstName ?? user.FirstName;
                user.LastName = request.LastName ?? user.LastName;
                return Answers.Ok(UserToken(userId));
            }
        });

        // SyncEventPlanner: keeps what is sent and answers with the merged plan. For each date the
        // item updated last wins, whether it is the one sent or the one kept.
        api.MapPut("/users/{userId}/planner", (string userId, SyncEventPlannerRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var now = DateTime.UtcNow;
                if (!store.Planners.TryGetValue(userId, out var planner))
                {
                    planner = new PlannerRecord { Id = Guid.NewGuid().ToString(), CreatedDate = now };
                    store.Planners[userId] = planner;
                }

                var byDate = planner.Items.ToDictionary(x => x.Date.Date);
                foreach (var item in request?.Items ?? new List<PlannerItemRecord>())
                {
                    item.Tags ??= new List<PlannerTagRecord>();
                    if (!byDate.TryGetValue(item.Date.Date, out var kept) || item.UpdatedDate >= kept.UpdatedDate)
                    {
                        byDate[item.Date.Date] = item;
                    }
                }

                planner.Items = byDate.Values.OrderBy(x => x.Date).ToList();
                planner.UpdatedDate = now;

                return Answers.Ok(new EventPlanner
                {
                    Id = planner.Id,
                    Items = planner.Items,
                    Privacy = planner.Privacy,
                    CreatedDate = planner.CreatedDate,
                    UpdatedDate = planner.UpdatedDate
                });
            }
        });
    }

    private static string UserToken(string userId) => Tokens.AccessToken(userId, ApiHost, DateTime.UtcNow.AddYears(1));

    private static bool UsernameTaken(DataStore store, string username, string exceptUserId)
    {
        return !string.IsNullOrEmpty(username)
               && store.Users.Values.Any(x => x.Id != exceptUserId && string.Equals(x.Username, username, StringComparison.OrdinalIgnoreCase));
    }
}
