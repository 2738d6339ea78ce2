// The servers' stand-in: the JSON shapes it sends and reads, with the property names of the app's
// models (Valsano.Common/src, Valsano.Core/src/Models), so the app's Newtonsoft.Json reads
// them back. Enums travel as numbers, dates as ISO 8601 and times as hh:mm:ss.

namespace Valsano.Server.Api;

/// <summary>The wrapper of most answers (ValsanoApiResponse in the app).</summary>
public class ApiResponse<T>
{
    public bool Success { get; set; }
    public string Error { get; set; }
    public bool NotModified { get; set; }
    public bool CacheAvailable { get; set; }
    public T Data { get; set; }
    public Paging Paging { get; set; }
    public int StatusCode { get; set; }
}

public class Paging
{
    public bool MoreItems { get; set; }
    public string Cursor { get; set; }
}

public class NewsItem
{
    public string Title { get; set; }
    public string Summary { get; set; }
    public string Url { get; set; }
    public DateTime CreatedDate { get; set; }
    public string NewsItemId { get; set; }
}

public class Review
{
    public bool Liked { get; set; }
    public int Likes { get; set; }
    public string ReviewId { get; set; }
    public int ValsanoId { get; set; }
    public string ValsanoShortName { get; set; }
    public string UserId { get; set; }
    public string Username { get; set; }
    public string Title { get; set; }
    public string Body { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public List<ReviewImage> Images { get; set; } = new();
}

public class ReviewImage
{
    public string Id { get; set; }
    public string FileExtension { get; set; }
    public DateTime CreatedDate { get; set; }
    public string Url { get; set; }
    public string ThumbnailUrl { get; set; }
    public bool IsNew { get; set; }
}

/// <summary>Course details (Valsano.Common.EventData).</summary>
public class EventData
{
    public string EventId { get; set; }
    public string Summary { get; set; }
    public string Description { get; set; }
    public string MapUrl { get; set; }
    public DateTime StartDate { get; set; }
    public string StartTime { get; set; }
    public string Facilities { get; set; }
    public string DirectionsByPublicTransport { get; set; }
    public string DirectionsOnFoot { get; set; }
    public string DirectionsByCar { get; set; }
    public List<CourseRecord> Records { get; set; } = new();
    public Language Language { get; set; }
    public string Cafe { get; set; }
    public int AverageRunners { get; set; }
    public int AverageVolunteers { get; set; }
}

public class CourseRecord
{
    public string AthleteName { get; set; }
    public string AthleteId { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
}

public class Language
{
    public string Code { get; set; }
    public bool IsDefault { get; set; }
    public List<Translation> Translations { get; set; } = new();
}

public class Translation
{
    public string Language { get; set; }
}

public class VolunteerSummary
{
    public int EventId { get; set; }
    public string EventName { get; set; }
    public string EventShortName { get; set; }
    public DateTime Date { get; set; }
    public string RoleName { get; set; }
    public int RoleId { get; set; }
    public int RunNumber { get; set; }
}

public class ResultSummary
{
    public int EventId { get; set; }
    /// <summary>1 adult, 2 junior.</summary>
    public int Series { get; set; }
    public int RunNumber { get; set; }
    public int Position { get; set; }
    public int GenderPosition { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
    public float AgeGrade { get; set; }
    public string AgeCategory { get; set; }
    public bool IsAssisted { get; set; }
    public bool IsFirstTimer { get; set; }
    public int TotalAthletes { get; set; }
    public int TotalVolunteers { get; set; }
}

public class VolunteerRole
{
    public string Name { get; set; }
    public int Count { get; set; }
}

public class GetActivitiesResponse
{
    public string Name { get; set; }
    public int HomeEventId { get; set; }
    public int VolunteerCredits { get; set; }
    public List<ResultSummary> Runs { get; set; } = new();
    public List<VolunteerSummary> Volunteers { get; set; } = new();
    public List<VolunteerRole> VolunteerRoles { get; set; } = new();
}

public class ValsanoCancellation
{
    public int EventNumber { get; set; }
    public DateTime Date { get; set; }
    public string Reason { get; set; }
}

public class ValsanoEventStats
{
    public int EventNumber { get; set; }
    public int RunNumber { get; set; }
    public int AverageRunners { get; set; }
    public int AverageVolunteers { get; set; }
    public TimeSpan StartTime { get; set; }
    public DateTime Date { get; set; }
    public List<SpecialEvent> SpecialEvents { get; set; } = new();
}

public class SpecialEvent
{
    public string Name { get; set; }
    public DateTimeOffset Date { get; set; }
    /// <summary>0 unknown, 1 on, 2 off.</summary>
    public int Status { get; set; }
}

public class ValsanoGeneralStats
{
    public List<ClubMembershipTotal> ValsanoTotals { get; set; } = new();
    public List<ClubMembershipTotal> VolunteerTotals { get; set; } = new();
}

public class ClubMembershipTotal
{
    public int NumberOfValsanos { get; set; }
    public int NumberOfParticipants { get; set; }
}

public class AppSupporter
{
    public string Name { get; set; }
    public string Id { get; set; }
}

public class EventPlanner
{
    public string Id { get; set; }
    public List<Store.PlannerItemRecord> Items { get; set; } = new();
    public int Privacy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
}

public class CustomChallenge
{
    public string UserId { get; set; }
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int Type { get; set; }
    public List<Store.ChallengeItemRecord> Items { get; set; } = new();
    public List<string> CountryFilter { get; set; } = new();
    public List<int> LimitToEventTypes { get; set; } = new();
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public int Version { get; set; }
    public int Privacy { get; set; }
    public bool IsSubscribed { get; set; }
    public bool IsOwned { get; set; }
    public string Username { get; set; }
    public int Downloads { get; set; }
    public int Subscribers { get; set; }
}

public class CreateChallengeResponse
{
    public string Id { get; set; }
}

public class UpdateChallengeResponse
{
    public int Version { get; set; }
}

public class League
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string CreatedBy { get; set; }
    public int GameWeek { get; set; }
    public int TotalGameWeeks { get; set; }
    public bool IsComplete { get; set; }
    public int TotalPlayers { get; set; }
    public bool IsPublic { get; set; }
    public List<LeaguePlayer> Players { get; set; } = new();
    public DateTime StartDate { get; set; }
    public DateTime NextRefreshDate { get; set; }
    public DateTime LastRefreshDate { get; set; }
    public DateTime LastUpdateDate { get; set; }
}

public class LeaguePlayer
{
    /// <summary>The athlete's barcode.</summary>
    public string Id { get; set; }
    public string UserId { get; set; }
    public string Name { get; set; }
    public int TotalPoints { get; set; }
    public int Points { get; set; }
    public float AgeGrade { get; set; }
    public int Runs { get; set; }
    public int Volunteers { get; set; }
    public int Position { get; set; }
    public int PreviousPosition { get; set; }
    public DateTime JoinDate { get; set; }
}

public class ValsanonerLookup
{
    public bool CanBeAdded { get; set; }
    public string AthleteID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public int HomeRunID { get; set; }
    public int CountryCode { get; set; }
    public string SelectButtonText { get; set; }
    public bool IsSupporter { get; set; }
    public string HomeRunShortName { get; set; }
}

public class ClubLookup
{
    public string Name { get; set; }
    public string Id { get; set; }
    public bool CanBeAdded { get; set; }
}

public class AgeGradeSummary
{
    public string AthleteName { get; set; }
    public string AthleteId { get; set; }
    public TimeSpan Time { get; set; }
    public float AgeGrade { get; set; }
    public int Position { get; set; }
    public string BackgroundColour { get; set; }
}

public class AgeCategoryRecord
{
    public int RunNumber { get; set; }
    public DateTime Date { get; set; }
    public string AgeCategory { get; set; }
    public string AthleteId { get; set; }
    public TimeSpan Time { get; set; }
    /// <summary>As text, e.g. 65.43%.</summary>
    public string AgeGrade { get; set; }
    public string AthleteName { get; set; }
    public string ClubName { get; set; }
    /// <summary>0 adult event, 1 junior event.</summary>
    public int EventType { get; set; }
}

public class AthleteResult
{
    public string AthleteName { get; set; }
    public string AthleteId { get; set; }
    public TimeSpan Time { get; set; }
    public DateTime Date { get; set; }
    public int NumberOfRuns { get; set; }
    public int NumberOfVolunteers { get; set; }
    public string ClubName { get; set; }
    public bool IsAssisted { get; set; }
    public int Position { get; set; }
    public string BackgroundColour { get; set; }
}

/// <summary>The accounts service's tokens.</summary>
public class TokensResponse
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string IdToken { get; set; }
    public DateTime Expiry { get; set; }
}

// What the app sends.

public class CreateUserRequest
{
    public string Username { get; set; }
}

public class UpdateUserRequest
{
    public string Username { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

/// <summary>The "review" part of a review's multipart form.</summary>
public class ReviewForm
{
    public string ReviewId { get; set; }
    public int ValsanoId { get; set; }
    public string UserId { get; set; }
    public string Title { get; set; }
    public string Body { get; set; }
    public string Username { get; set; }
    public List<ExistingImage> ExistingImageIds { get; set; }
}

public class ExistingImage
{
    public string Id { get; set; }
}

public class SyncEventPlannerRequest
{
    public List<Store.PlannerItemRecord> Items { get; set; }
}

public class CreateUpdateChallengeRequest
{
    public string Name { get; set; }
    public string Description { get; set; }
    public int Type { get; set; }
    public List<Store.ChallengeItemRecord> Items { get; set; }
    public List<string> CountryFilter { get; set; }
    public List<int> LimitToEventTypes { get; set; }
    public string UserId { get; set; }
    public int Privacy { get; set; }
    public int CurrentVersion { get; set; }
    public string Username { get; set; }
}

public class SubscribeToChallengeRequest
{
    public string UserId { get; set; }
}

public class CreateLeagueRequest
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string AthleteBarcode { get; set; }
    public string AthleteName { get; set; }
    public string UserId { get; set; }
    public int TotalWeeks { get; set; }
    public bool IsPublic { get; set; }
    public DateTime StartDate { get; set; }
}

public class JoinLeagueRequest
{
    public string AthleteBarcode { get; set; }
    public string AthleteName { get; set; }
    public string UserId { get; set; }
}

public class CreateEventSurveyRequest
{
    public int Dogs { get; set; }
    public int Buggies { get; set; }
    public int Toilets { get; set; }
    public int Terrain { get; set; }
    public int Elevation { get; set; }
    public int Laps { get; set; }
}

public class ReportReviewRequest
{
    public string Type { get; set; }
    public string ItemId { get; set; }
    public string UserId { get; set; }
    public string Message { get; set; }
}
