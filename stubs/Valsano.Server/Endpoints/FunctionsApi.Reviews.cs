// The servers' stand-in: the app's API, reviews. One review a user for each event; a review comes
// as a multipart form (a "review" JSON part and a part for each new image); a like toggles per
// user; lists order by date or likes and page with a cursor; userId marks what that user liked.

using System.Net;
using System.Text.Json;
using Valsano.Server.Api;
using Valsano.Server.Store;

namespace Valsano.Server.Endpoints;

public static partial class FunctionsApi
{
    private static readonly JsonSerializerOptions FormJson = new() { PropertyNameCaseInsensitive = true };

    private static void MapReviews(RouteGroupBuilder api, DataStore store)
    {
        // GetReviews across every event, or for one event.
        api.MapGet("/reviews", (string orderBy, string userId, string cursor, int? limit) =>
            ListReviews(store, null, orderBy, userId, cursor, limit ?? 10));
        api.MapGet("/reviews/{valsanoId:int}", (int valsanoId, string orderBy, string userId, string cursor, int? limit) =>
            ListReviews(store, valsanoId, orderBy, userId, cursor, limit ?? 10));

        // GetReview: the user's review of the event; Data is null when there is none.
        api.MapGet("/reviews/{valsanoId:int}/{userId}", (int valsanoId, string userId) =>
        {
            lock (store)
            {
                var review = FindReview(store, valsanoId, userId);
                return Answers.Ok(review == null ? null : Mapping.ToReview(review, userId, store));
            }
        });

        // CreateReview.
        api.MapPost("/reviews", async (HttpRequest http) =>
        {
            var (form, files, error) = await ReadReviewForm(http);
            if (error != null)
            {
                return error;
            }

            var refusal = Answers.RequireUser(http, form.UserId);
            if (refusal != null)
            {
                return refusal;
            }

            var invalid = CheckReview(store, form);
            if (invalid != null)
            {
                return invalid;
            }

            lock (store)
            {
                if (FindReview(store, form.ValsanoId, form.UserId) != null)
                {
                    return Answers.Fail(HttpStatusCode.Conflict, "You have already reviewed this event");
                }

                var now = DateTime.UtcNow;
                var review = new ReviewRecord
                {
                    ReviewId = Guid.NewGuid().ToString(),
                    ValsanoId = form.ValsanoId,
                    UserId = form.UserId,
                    Username = UsernameFor(store, form),
                    Title = form.Title.Trim(),
                    Body = form.Body?.Trim(),
                    CreatedDate = now,
                    UpdatedDate = now,
                    Images = files
                };
                store.Reviews.Add(review);
                return Answers.Ok<object>(new { review.ReviewId });
            }
        });

        // UpdateReview: the images named in ExistingImageIds stay, the new parts are added.
        api.MapPut("/reviews/{valsanoId:int}/{userId}", async (int valsanoId, string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            var (form, files, error) = await ReadReviewForm(http);
            if (error != null)
            {
                return error;
            }

            form.ValsanoId = valsanoId;
            var invalid = CheckReview(store, form);
            if (invalid != null)
            {
                return invalid;
            }

            lock (store)
            {
                var review = FindReview(store, valsanoId, userId);
                if (review == null)
                {
                    return Answers.NotFound("Review");
                }

                var kept = (form.ExistingImageIds ?? new List<ExistingImage>()).Select(x => x.Id).ToHashSet();
                review.Images = review.Images.Where(x => kept.Contains(x.Id)).Concat(files).ToList();
                review.Title = form.Title.Trim();
                review.Body = form.Body?.Trim();
                review.Username = UsernameFor(store, form) ?? review.Username;
                review.UpdatedDate = DateTime.UtcNow;
                return Answers.Ok<object>(new { review.ReviewId });
            }
        });

        // DeleteReview.
        api.MapDelete("/reviews/{valsanoId:int}/{userId}", (int valsanoId, string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var review = FindReview(store, valsanoId, userId);
                if (review == null)
                {
                    return Answers.NotFound("Review");
                }

                store.Reviews.Remove(review);
                return Answers.Ok<object>(null);
            }
        });

        // LikeReview: a like by the user toggles.
        api.MapPut("/reviews/{valsanoId:int}/{reviewUserId}/like/{userId}", (int valsanoId, string reviewUserId, string userId, HttpRequest http) =>
        {
            var refusal = Answers.RequireUser(http, userId);
            if (refusal != null)
            {
                return refusal;
            }

            lock (store)
            {
                var review = FindReview(store, valsanoId, reviewUserId);
                if (review == null)
                {
                    return Answers.NotFound("Review");
                }

                if (!review.LikedBy.Remove(userId))
                {
                    review.LikedBy.Add(userId);
                }

                return Answers.Ok<object>(new { Liked = review.LikedBy.Contains(userId), Likes = review.LikedBy.Count });
            }
        });
    }

    private static IResult ListReviews(DataStore store, int? valsanoId, string orderBy, string userId, string cursor, int limit)
    {
        if (valsanoId != null && !store.Events.ContainsKey(valsanoId.Value))
        {
            return Answers.NotFound("Event");
        }

        lock (store)
        {
            var reviews = store.Reviews.Where(x => valsanoId == null || x.ValsanoId == valsanoId);
            reviews = orderBy == "likes"
                ? reviews.OrderByDescending(x => x.LikedBy.Count).ThenByDescending(x => x.CreatedDate)
                : reviews.OrderByDescending(x => x.CreatedDate);

            var (page, paging) = Answers.Page(reviews, cursor, limit);
            return Answers.Ok(page.Select(x => Mapping.ToReview(x, userId, store)).ToList(), paging);
        }
    }

    private static ReviewRecord FindReview(DataStore store, int valsanoId, string userId) =>
        store.Reviews.FirstOrDefault(x => x.ValsanoId == valsanoId && x.UserId == userId);

    private static IResult CheckReview(DataStore store, ReviewForm form)
    {
        if (!store.Events.ContainsKey(form.ValsanoId))
        {
            return Answers.NotFound("Event");
        }

        return string.IsNullOrWhiteSpace(form.Title) ? Answers.BadRequest("A review needs a title") : null;
    }

    private static string UsernameFor(DataStore store, ReviewForm form)
    {
        return !string.IsNullOrWhiteSpace(form.Username)
            ? form.Username
            : store.Users.TryGetValue(form.UserId, out var user) ? user.Username : null;
    }

    /// <summary>Reads the "review" JSON part and the image parts, each named by its id.</summary>
    private static async Task<(ReviewForm Form, List<ReviewImageRecord> Images, IResult Error)> ReadReviewForm(HttpRequest http)
    {
        if (!http.HasFormContentType)
        {
            return (null, null, Answers.BadRequest("A review is sent as a multipart form"));
        }

        var form = await http.ReadFormAsync();
        ReviewForm review;
        try
        {
            review = JsonSerializer.Deserialize<ReviewForm>(form["review"].ToString(), FormJson);
        }
        catch (JsonException)
        {
            review = null;
        }

        if (review == null)
        {
            return (null, null, Answers.BadRequest("The review part is missing or not JSON"));
        }

        var images = new List<ReviewImageRecord>();
        foreach (var file in form.Files)
        {
            using var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            var extension = Path.GetExtension(file.FileName);
            images.Add(new ReviewImageRecord
            {
                Id = string.IsNullOrWhiteSpace(file.Name) ? Guid.NewGuid().ToString() : file.Name,
                FileExtension = extension,
                CreatedDate = DateTime.UtcNow,
                ContentType = extension.ToLowerInvariant() switch
                {
                    ".png" => "image/png",
                    ".gif" => "image/gif",
                    ".webp" => "image/webp",
                    _ => "image/jpeg"
                },
                Bytes = bytes.ToArray()
            });
        }

        return (review, images, null);
    }
}
