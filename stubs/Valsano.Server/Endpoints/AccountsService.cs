// The servers' stand-in: the accounts service, https://api.accounts-service.example/api/account/...,
// answered under /api.accounts-service.example/api/account/. A plain stand-in: it gives tokens
// only to the accounts in data/accounts.json (email and password, sent as headers), swaps a valid
// refresh token for new tokens, forgets a refresh token at sign-out, and updates or deletes an
// account for the holder of its access token. Everyone else is refused.

using System.Net;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static class AccountsService
{
    public const string Prefix = "/api.accounts-service.example/api/account";
    private const string Host = "api.accounts-service.example";
    private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);

    public static void Map(WebApplication app, DataStore store)
    {
        var accounts = app.MapGroup(Prefix);

        // SignIn.
        accounts.MapGet("/tokens/new", (HttpRequest http) =>
        {
            var email = http.Headers["email"].ToString().Trim();
            var password = http.Headers["password"].ToString();
            lock (store)
            {
                var account = store.Accounts.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase) && x.Password == password);
                return account == null
                    ? Answers.Fail(HttpStatusCode.Unauthorized, "Incorrect email or password")
                    : Answers.Ok(NewTokens(store, account));
            }
        });

        // RefreshTokens: the refresh token is swapped for a new one.
        accounts.MapGet("/tokens/refresh", (HttpRequest http) =>
        {
            var refreshToken = http.Headers.Authorization.ToString().Trim();
            lock (store)
            {
                if (!store.RefreshTokens.Remove(refreshToken, out var userId))
                {
                    return Answers.Fail(HttpStatusCode.Unauthorized, "Please sign in again");
                }

                var account = store.Accounts.FirstOrDefault(x => x.UserId == userId);
                return account == null
                    ? Answers.Fail(HttpStatusCode.Unauthorized, "Please sign in again")
                    : Answers.Ok(NewTokens(store, account));
            }
        });

        // SignOut: forgets the refresh token.
        accounts.MapGet("/{userId}/signout", (string userId, HttpRequest http) =>
        {
            var refreshToken = http.Headers.Authorization.ToString().Trim();
            lock (store)
            {
                if (store.RefreshTokens.TryGetValue(refreshToken, out var owner) && owner == userId)
                {
                    store.RefreshTokens.Remove(refreshToken);
                }
            }

            return Answers.Ok<object>(null);
        });

        // UpdateAccount: the names, which the next tokens' id token carries.
        accounts.MapPut("/{userId}", (string userId, UpdateUserRequest request, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var account = store.Accounts.FirstOrDefault(x => x.UserId == userId);
                if (account == null)
                {
                    return Answers.NotFound("Account");
                }

                var username = request.Username?.Trim();
                if (!string.IsNullOrEmpty(username) && store.Users.Values.Any(x => x.Id != userId && string.Equals(x.Username, username, StringComparison.OrdinalIgnoreCase)))
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "That username is already taken");
                }

                account.Username = string.IsNullOrEmpty(username) ? account.Username : username;
                account.FirstName = request.FirstName ?? account.FirstName;
                account.LastName = request.LastName ?? account.LastName;

                if (!store.Users.TryGetValue(userId, out var user))
                {
                    user = new UserRecord { Id = userId };
                    store.Users[userId] = user;
                }

                user.Username = account.Username;
                user.FirstName = account.FirstName;
                user.LastName = account.LastName;
                return Answers.Ok<object>(null);
            }
        });

        // DeleteAccount: the account can no longer sign in, and its refresh tokens are forgotten.
        accounts.MapDelete("/{userId}", (string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                if (store.Accounts.RemoveAll(x => x.UserId == userId) == 0)
                {
                    return Answers.NotFound("Account");
                }

                foreach (var token in store.RefreshTokens.Where(x => x.Value == userId).Select(x => x.Key).ToList())
                {
                    store.RefreshTokens.Remove(token);
                }

                return Answers.Ok<object>(null);
            }
        });
    }

    private static TokensResponse NewTokens(DataStore store, Account account)
    {
        var expiry = DateTime.UtcNow.Add(AccessTokenLifetime);
        var refreshToken = Tokens.Random();
        store.RefreshTokens[refreshToken] = account.UserId;

        return new TokensResponse
        {
            AccessToken = Tokens.AccessToken(account.UserId, Host, expiry),
            IdToken = Tokens.IdToken(account, expiry),
            RefreshToken = refreshToken,
            Expiry = expiry
        };
    }
}
