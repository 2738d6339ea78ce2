// The servers' stand-in: small helpers for its answers: the ValsanoApiResponse wrapper with the
// status code in both the HTTP status and the body, cursor paging, and the Authorization check.

using System.Globalization;
using System.Net;

namespace Valsano.Server.Api;

public static class Answers
{
    public static IResult Ok<T>(T data, Paging paging = null)
    {
        return Results.Json(new ApiResponse<T> { Success = true, Data = data, Paging = paging, StatusCode = 200 });
    }

    public static IResult Fail(HttpStatusCode status, string error)
    {
        return Results.Json(new ApiResponse<object> { Success = false, Error = error, StatusCode = (int)status }, statusCode: (int)status);
    }

    public static IResult NotFound(string what) => Fail(HttpStatusCode.NotFound, $"{what} not found");

    public static IResult BadRequest(string error) => Fail(HttpStatusCode.BadRequest, error);

    public static IResult Unauthorised() => Fail(HttpStatusCode.Unauthorized, "You are not signed in, or your session has expired");

    public static IResult Forbidden() => Fail(HttpStatusCode.Forbidden, "You cannot change another user's items");

    /// <summary>
    /// One page of items: the cursor is the index of the first item, and the next page's cursor is
    /// given while more items follow.
    /// </summary>
    public static (List<T> Page, Paging Paging) Page<T>(IEnumerable<T> items, string cursor, int limit)
    {
        var all = items.ToList();
        var start = int.TryParse(cursor, NumberStyles.None, CultureInfo.InvariantCulture, out var index) ? Math.Clamp(index, 0, all.Count) : 0;
        var size = limit > 0 ? limit : 10;
        var page = all.Skip(start).Take(size).ToList();
        var more = start + page.Count < all.Count;
        return (page, new Paging { MoreItems = more, Cursor = more ? (start + page.Count).ToString(CultureInfo.InvariantCulture) : null });
    }

    /// <summary>The user whose valid token is in the Authorization header (bare or "Bearer ..."), or null.</summary>
    public static string SignedInUser(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString().Trim();
        if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            header = header.Substring(7).Trim();
        }

        return Tokens.UserOf(header);
    }

    /// <summary>Null when the request's token is that user's; otherwise the answer to send.</summary>
    public static IResult RequireUser(HttpRequest request, string userId)
    {
        var signedIn = SignedInUser(request);
        if (signedIn == null)
        {
            return Unauthorised();
        }

        return string.IsNullOrEmpty(userId) || signedIn == userId ? null : Forbidden();
    }

    /// <summary>Reads yyyyMMdd, the date form of the API's paths.</summary>
    public static bool TryPathDate(string text, out DateTime date)
    {
        return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }
}
