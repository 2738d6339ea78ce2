// The servers' stand-in: turns the store's records into the JSON shapes the app reads.

using Valsano.Server.Store;

namespace Valsano.Server.Api;

public static class Mapping
{
    public const string StorageUrl = "https://storage-host.example";

    public static ResultSummary ToResultSummary(Finish finish) => new()
    {
        EventId = finish.Event.Id,
        Series = finish.Event.Series,
        RunNumber = finish.Run.RunNumber,
        Position = finish.Position,
        GenderPosition = finish.GenderPosition,
        Date = finish.Date,
        Time = finish.Time,
        AgeGrade = finish.AgeGrade,
        AgeCategory = finish.Runner.AgeCategory,
        IsAssisted = finish.IsAssisted,
        IsFirstTimer = finish.IsFirstTimer,
        TotalAthletes = finish.Run.Finishers.Count,
        TotalVolunteers = finish.Run.Volunteers.Count
    };

    public static VolunteerSummary ToVolunteerSummary(Volunteered volunteered) => new()
    {
        EventId = volunteered.Event.Id,
        EventName = volunteered.Event.Name,
        EventShortName = volunteered.Event.ShortName,
        Date = volunteered.Date,
        RoleName = volunteered.Role.Name,
        RoleId = volunteered.Role.Id,
        RunNumber = volunteered.RunNumber
    };

    public static NewsItem ToNewsItem(NewsEntry news) => new()
    {
        NewsItemId = news.NewsItemId,
        Title = news.Title,
        Summary = news.Summary,
        CreatedDate = news.CreatedDate,
        Url = $"{StorageUrl}/news/{news.File}"
    };

    /// <summary>Liked says whether the asking user (if any) likes the review.</summary>
    public static Review ToReview(ReviewRecord review, string askingUserId, DataStore store) => new()
    {
        ReviewId = review.ReviewId,
        ValsanoId = review.ValsanoId,
        ValsanoShortName = store.Events.TryGetValue(review.ValsanoId, out var evt) ? evt.ShortName : string.Empty,
        UserId = review.UserId,
        Username = review.Username,
        Title = review.Title,
        Body = review.Body,
        CreatedDate = review.CreatedDate,
        UpdatedDate = review.UpdatedDate,
        Likes = review.LikedBy.Count,
        Liked = !string.IsNullOrEmpty(askingUserId) && review.LikedBy.Contains(askingUserId),
        Images = review.Images.Select(image => new ReviewImage
        {
            Id = image.Id,
            FileExtension = image.FileExtension,
            CreatedDate = image.CreatedDate,
            Url = ImageUrl(review, image),
            ThumbnailUrl = ImageUrl(review, image)
        }).ToList()
    };

    public static string ImageUrl(ReviewRecord review, ReviewImageRecord image) =>
        $"{StorageUrl}/reviews/{review.ReviewId}/{image.Id}{image.FileExtension}";

    /// <summary>IsOwned and IsSubscribed are as seen by the asking user.</summary>
    public static CustomChallenge ToChallenge(ChallengeRecord challenge, string askingUserId) => new()
    {
        UserId = challenge.UserId,
        Id = challenge.Id,
        Name = challenge.Name,
        Description = challenge.Description,
        Type = challenge.Type,
        Items = challenge.Items.ToList(),
        CountryFilter = challenge.CountryFilter.ToList(),
        LimitToEventTypes = challenge.LimitToEventTypes.ToList(),
        CreatedDate = challenge.CreatedDate,
        UpdatedDate = challenge.UpdatedDate,
        Version = challenge.Version,
        Privacy = challenge.Privacy,
        Username = challenge.Username,
        IsOwned = askingUserId != null && challenge.UserId == askingUserId,
        IsSubscribed = askingUserId != null && challenge.Subscribers.Contains(askingUserId),
        Downloads = challenge.Downloads,
        Subscribers = challenge.Subscribers.Count
    };

    /// <summary>Each athlete's fastest run among the given finishes, fastest first.</summary>
    public static List<AthleteResult> FastestAthletes(IEnumerable<Finish> finishes, DataStore store, int eventId)
    {
        return finishes
            .GroupBy(x => x.Runner.Barcode)
            .Select(runs =>
            {
                var best = runs.OrderBy(x => x.Time).ThenBy(x => x.Date).First();
                return new AthleteResult
                {
                    AthleteName = best.Runner.Name,
                    AthleteId = best.Runner.Barcode,
                    Time = best.Time,
                    Date = best.Date,
                    NumberOfRuns = runs.Count(),
                    NumberOfVolunteers = store.VolunteeringOf(best.Runner.Barcode).Count(x => x.Event.Id == eventId),
                    ClubName = store.ClubName(best.Runner),
                    IsAssisted = best.IsAssisted
                };
            })
            .OrderBy(x => x.Time)
            .ThenBy(x => x.AthleteName)
            .ToList();
    }
}
