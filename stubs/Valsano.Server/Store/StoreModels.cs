// The servers' stand-in: the records of its store. The seed files in data/ are read straight into
// these classes; what the app writes during the run is kept in them too.

namespace Valsano.Server.Store;

public class Country
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }

    /// <summary>The website's host for the country, e.g. www.valsano.org.uk.</summary>
    public string Host => new Uri(Url).Host;
}

public class EventInfo
{
    public int Id { get; set; }
    /// <summary>The name in the website's paths, e.g. bushy.</summary>
    public string Name { get; set; }
    public string ShortName { get; set; }
    public int CountryCode { get; set; }
    /// <summary>1 adult (Saturdays, 5k), 2 junior (Sundays, 2k).</summary>
    public int Series { get; set; }
    /// <summary>Live, Defunct or ComingSoon, as in the app's events.json.</summary>
    public string Status { get; set; }
    /// <summary>Runs are weekly from this date, skipping cancelled dates.</summary>
    public DateTime FirstRunDate { get; set; }
    /// <summary>The last run held; null when none has been held yet.</summary>
    public DateTime? LastRunDate { get; set; }
    public string StartTime { get; set; }
    public string MapUrl { get; set; }
    public string Summary { get; set; }
    public string Description { get; set; }
    public string Facilities { get; set; }
    public string Cafe { get; set; }
    public string DirectionsByPublicTransport { get; set; }
    public string DirectionsOnFoot { get; set; }
    public string DirectionsByCar { get; set; }
    public List<EventTranslation> Translations { get; set; } = new();
    public List<SpecialEventInfo> SpecialEvents { get; set; } = new();

    public bool IsJunior => Series == 2;
}

public class EventTranslation
{
    public string Language { get; set; }
    public string Summary { get; set; }
    public string Description { get; set; }
}

public class SpecialEventInfo
{
    public string Name { get; set; }
    public DateTime Date { get; set; }
    /// <summary>Unknown, On or Off.</summary>
    public string Status { get; set; }
}

public class Cancellation
{
    public int EventNumber { get; set; }
    public DateTime Date { get; set; }
    public string Reason { get; set; }
}

public class Club
{
    public string Id { get; set; }
    public string Name { get; set; }
}

public class Role
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public class Runner
{
    public string Barcode { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    /// <summary>Male or Female.</summary>
    public string Gender { get; set; }
    public string AgeCategory { get; set; }
    public string ClubId { get; set; }
    public int HomeEventId { get; set; }
    public List<RunEntry> Runs { get; set; } = new();
    /// <summary>Run numbers after an event's last run are rostered for its coming dates.</summary>
    public List<VolunteerEntry> Volunteering { get; set; } = new();
    public List<NotValsanoEntry> NotValsano { get; set; } = new();

    public string Name => $"{FirstName} {LastName}";
    public bool IsJunior => AgeCategory?.StartsWith("J") == true;
}

public class RunEntry
{
    public int Event { get; set; }
    public int Run { get; set; }
    /// <summary>m:ss or h:mm:ss.</summary>
    public string Time { get; set; }
    public bool Assisted { get; set; }
}

public class VolunteerEntry
{
    public int Event { get; set; }
    public int Run { get; set; }
    public string Role { get; set; }
}

public class NotValsanoEntry
{
    public DateTime Date { get; set; }
    public string Time { get; set; }
}

public class NewsEntry
{
    public string NewsItemId { get; set; }
    public string Title { get; set; }
    public string Summary { get; set; }
    public DateTime CreatedDate { get; set; }
    /// <summary>A markdown file under data/news/, served from the blob storage host.</summary>
    public string File { get; set; }
}

public class Supporter
{
    public string Name { get; set; }
    public string Id { get; set; }
}

/// <summary>A user of the app's API: made by CreateUser, or seeded for the accounts and the
/// reviews, leagues and challenges of the seed data.</summary>
public class UserRecord
{
    public string Id { get; set; }
    public string Username { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

/// <summary>An account of the accounts service, the only ones that can sign in.</summary>
public class Account
{
    public string UserId { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string Username { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

public class ReviewRecord
{
    public string ReviewId { get; set; }
    public int ValsanoId { get; set; }
    public string UserId { get; set; }
    public string Username { get; set; }
    public string Title { get; set; }
    public string Body { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public List<string> LikedBy { get; set; } = new();
    public List<ReviewImageRecord> Images { get; set; } = new();
}

public class ReviewImageRecord
{
    public string Id { get; set; }
    public string FileExtension { get; set; }
    public DateTime CreatedDate { get; set; }
    public string ContentType { get; set; }
    public byte[] Bytes { get; set; }
}

public class LeagueRecord
{
    /// <summary>The code players join with.</summary>
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string CreatedBy { get; set; }
    public string CreatedByUserId { get; set; }
    public int TotalGameWeeks { get; set; }
    public bool IsPublic { get; set; }
    /// <summary>A Sunday: game week n runs from StartDate + 7(n-1) to the Saturday after.</summary>
    public DateTime StartDate { get; set; }
    public DateTime LastUpdateDate { get; set; }
    public List<LeaguePlayerRecord> Players { get; set; } = new();
}

public class LeaguePlayerRecord
{
    public string Barcode { get; set; }
    public string Name { get; set; }
    public string UserId { get; set; }
    public DateTime JoinDate { get; set; }
}

public class ChallengeRecord
{
    public string Id { get; set; }
    public string UserId { get; set; }
    public string Username { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int Type { get; set; }
    public List<ChallengeItemRecord> Items { get; set; } = new();
    public List<string> CountryFilter { get; set; } = new();
    public List<int> LimitToEventTypes { get; set; } = new();
    /// <summary>0 private, 1 public, 2 friends.</summary>
    public int Privacy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
    public int Version { get; set; }
    public int Downloads { get; set; }
    /// <summary>The user ids subscribed.</summary>
    public List<string> Subscribers { get; set; } = new();
}

public class ChallengeItemRecord
{
    public string Title { get; set; }
    public string Value { get; set; }
    public int Type { get; set; }
}

public class PlannerRecord
{
    public string Id { get; set; }
    public List<PlannerItemRecord> Items { get; set; } = new();
    public int Privacy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
}

public class PlannerItemRecord
{
    public DateTimeOffset Date { get; set; }
    public int EventNumber { get; set; }
    public int Status { get; set; }
    public DateTime UpdatedDate { get; set; }
    public string Notes { get; set; }
    public List<PlannerTagRecord> Tags { get; set; } = new();
}

public class PlannerTagRecord
{
    public string Label { get; set; }
    public string BackgroundColour { get; set; }
}

public class SurveyRecord
{
    public int EventId { get; set; }
    public string UserId { get; set; }
    public DateTime CreatedDate { get; set; }
    public int Dogs { get; set; }
    public int Buggies { get; set; }
    public int Toilets { get; set; }
    public int Terrain { get; set; }
    public int Elevation { get; set; }
    public int Laps { get; set; }
}

public class ReportRecord
{
    public string Type { get; set; }
    public string ItemId { get; set; }
    public string UserId { get; set; }
    public string Message { get; set; }
    public DateTime CreatedDate { get; set; }
}
