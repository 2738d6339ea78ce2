// The servers' stand-in: the JSON web tokens it hands out, signed with HMAC-SHA256. The app reads
// them with JwtSecurityToken: the API's access token names its user in "aud" (and "sub"), the
// accounts service's id token carries sub, email, username, firstName and lastName.

using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Valsano.Server.Api;

public static class Tokens
{
    /// <summary>A fixed key (VALSANO_SERVER_KEY overrides it), so tokens outlive a restart of the server.</summary>
    private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes(
        Environment.GetEnvironmentVariable("VALSANO_SERVER_KEY") ?? "valsano-server-stand-in"));

    public static string AccessToken(string userId, string issuer, DateTime expiresUtc)
    {
        return Create(new JsonObject
        {
            ["iss"] = issuer,
            ["sub"] = userId,
            ["aud"] = userId
        }, expiresUtc);
    }

    public static string IdToken(Store.Account account, DateTime expiresUtc)
    {
        return Create(new JsonObject
        {
            ["iss"] = "api.accounts-service.example",
            ["aud"] = "valsano-app",
            ["sub"] = account.UserId,
            ["email"] = account.Email,
            ["username"] = account.Username,
            ["firstName"] = account.FirstName,
            ["lastName"] = account.LastName
        }, expiresUtc);
    }

    /// <summary>An opaque random token, for refresh tokens.</summary>
    public static string Random() => Base64Url(RandomNumberGenerator.GetBytes(32));

    /// <summary>The user ("sub", else "aud") of a token this server signed that has not expired; null otherwise.</summary>
    public static string UserOf(string token)
    {
        try
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return null;
            }

            var expected = Base64Url(HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes($"{parts[0]}.{parts[1]}")));
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            {
                return null;
            }

            var payload = JsonNode.Parse(FromBase64Url(parts[1])).AsObject();
            if (DateTimeOffset.FromUnixTimeSeconds(payload["exp"].GetValue<long>()) < DateTimeOffset.UtcNow)
            {
                return null;
            }

            return payload["sub"]?.GetValue<string>() ?? payload["aud"]?.GetValue<string>();
        }
        catch (Exception ex) when (ex is FormatException or JsonException or InvalidOperationException or ArgumentException or NullReferenceException)
        {
            return null;
        }
    }

    private static string Create(JsonObject claims, DateTime expiresUtc)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        claims["iat"] = now;
        claims["nbf"] = now;
        claims["exp"] = new DateTimeOffset(expiresUtc, TimeSpan.Zero).ToUnixTimeSeconds();

        var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var payload = Base64Url(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        var signature = Base64Url(HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes($"{header}.{payload}")));
        return $"{header}.{payload}.{signature}";
    }

    private static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string FromBase64Url(string text)
    {
        var padded = text.Replace('-', '+').Replace('_', '/');
        padded += new string('=', (4 - padded.Length % 4) % 4);
        return Encoding.UTF8.GetString(Convert.FromBase64String(padded));
    }
}
