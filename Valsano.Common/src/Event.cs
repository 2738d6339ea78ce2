/*
 * Turns several kinds of activity summary into one flat display row, with one static factory per
 * source type. Each factory copies the fields its source has and leaves the rest at their
 * defaults, or sets "-" where a run row has no value to show. Most factories copy in the athlete
 * name, barcode and supporter flag they are given; the challenge factory takes none of these. The
 * only shared state is the static volunteering cutoff date, which only the volunteering factory
 * reads.
 */
using Valsano.Common;
using System.Linq;

namespace Valsano.Common
{
    /// <summary>
    /// A row in an athlete's activity timeline, built from a run, a volunteering role, a challenge
    /// or another activity.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Holds the run or volunteering date, the week start date for rows built by
        /// FromNotValsano, or the completion date for challenges.
        /// </summary>
        public DateTime Date { get; set; }
        public string FormattedDate { get; set; }
        public string Location { get; set; }
        public TimeSpan Time { get; set; }
        public string FormattedTime { get; set; }
        /// <summary>
        /// Only FromValsano sets the numeric position. Other rows keep 0 here while
        /// FormattedPosition shows "-" or stays null.
        /// </summary>
        public int Position { get; set; }
        public string FormattedPosition { get; set; }
        /// <summary>
        /// Display text for the age grade. The float value lives in NumericAgeGrade, which only
        /// FromValsano fills, so other rows keep 0 there.
        /// </summary>
        public string AgeGrade { get; set; }
        public string Pace { get; set; }
        public string GenderPosition { get; set; }
        /// <summary>
        /// The three run factories set the fixed label "Gender Position: ". Volunteering and
        /// challenge rows leave it null.
        /// </summary>
        public string GenderLabelText { get; set; }
        public string EventTypeName { get; set; }
        public EventType EventType { get; set; }
        /// <summary>
        /// FromValsano and FromVolunteer set this list together with HasAchievements and
        /// TotalAchievements. A null list gives false and 0, and an empty list also gives false and
        /// 0. Other factories leave all three at their defaults.
        /// </summary>
        public List<Achievement> Achievements { get; set; }
        public bool HasAchievements { get; set; }
        public int TotalAchievements { get; set; }
        public bool PB { get; set; }
        public bool IsFirstTimer { get; set; }
        public string Name { get; set; }
        public int RunNumber { get; set; }
        public bool IsAssisted { get; set; }
        public float NumericAgeGrade { get; set; }
        /// <summary>
        /// Kept as text so rows without a running total can store "-". FromValsano turns a total of
        /// 42 into "42".
        /// </summary>
        public string TotalRunsToDate { get; set; }
        /// <summary>
        /// Week and RunCount are filled only by FromNotValsano and stay 0 on every other row.
        /// </summary>
        public int Week { get; set; }
        public int RunCount { get; set; }
        /// <summary>
        /// Only volunteering rows set a role name.
        /// </summary>
        public string Role { get; set; }
        public string AthleteName { get; set; }
        public string AthleteBarcode { get; set; }
        public bool AtheletIsSupporter { get; set; }
        /// <summary>
        /// Set only by FromVolunteer. It is true when the volunteering date is strictly later than
        /// the static cutoff, so a date equal to the cutoff gives false.
        /// </summary>
        public bool ShowEventNumberWarning { get; set; }

        /// <summary>
        /// Volunteering after this date shows a warning about the event number.
        /// </summary>
        private static readonly DateTime _changeToVolunteeringCreditsDate = new DateTime(2024, 5, 1);

        /// <summary>
        /// Builds a timeline row from a valsano result, with positions and counts kept as text for
        /// display.
        /// </summary>
        public static Event FromValsano(ValsanonerRecentSummary summary, string athleteName = null, string athleteBarcode = null, bool atheletIsSupporter = false)
        {
            // Reads summary members directly, so a null summary throws. The numeric position and
            // run total are copied and also turned into text, so a position of 12 shows as "12".
            return new Event
            {
                Date = summary.Date,
                FormattedDate = summary.FormattedDate,
                Location = summary.ShortName,
                Time = summary.Time,
                FormattedTime = summary.FormattedTime,
                Position = summary.OverallPosition,
                FormattedPosition = summary.OverallPosition.ToString(),
                AgeGrade = summary.FormattedAgeGrade,
                NumericAgeGrade = summary.AgeGrade,
                TotalRunsToDate = summary.TotalRunsToDate.ToString(),
                Pace = summary.FormattedAverageSpeed,
                GenderPosition = summary.FormattedGenderPosition,
                GenderLabelText = "Gender Position: ",
                EventTypeName = summary.EventTypeName,
                EventType = summary.EventType,
                Achievements = summary.Achievements,
                HasAchievements = summary.Achievements != null && summary.Achievements.Any(),
                TotalAchievements = summary.Achievements != null ? summary.Achievements.Count() : 0,
                PB = summary.PB,
                IsFirstTimer = summary.IsFirstTimer,
                Name = summary.Name,
                RunNumber = summary.RunNumber,
                IsAssisted = summary.IsAssisted,
                AthleteName = athleteName,
                AthleteBarcode = athleteBarcode,
                AtheletIsSupporter = atheletIsSupporter
            };
        }

        /// <summary>
        /// Freedom runs have no position, age grade or run total, so those fields show "-".
        /// </summary>
        public static Event FromFreedom(FreedomRunSummary summary, string athleteName = null, string athleteBarcode = null, bool atheletIsSupporter = false)
        {
            // Position, achievements and the name are not set, so Position stays 0, Achievements
            // null and HasAchievements false. The "-" strings fill the text fields the view shows.
            return new Event
            {
                Date = summary.Date,
                FormattedDate = summary.FormattedDate,
                Time = summary.Time,
                FormattedTime = summary.FormattedTime,
                Location = summary.ShortName,
                FormattedPosition = "-",
                AgeGrade = "-",
                Pace = summary.FormattedAverageSpeed,
                GenderPosition = "-",
                GenderLabelText = "Gender Position: ",
                TotalRunsToDate = "-",
                EventTypeName = summary.EventTypeName,
                EventType = summary.EventType,
                AthleteName = athleteName,
                AthleteBarcode = athleteBarcode,
                AtheletIsSupporter = atheletIsSupporter
            };
        }

        /// <summary>
        /// Uses the best time and start date of the week, with Week and RunCount taken from the
        /// summary.
        /// </summary>
        public static Event FromNotValsano(NotValsanoSummary summary, string athleteName = null, string athleteBarcode = null, bool atheletIsSupporter = false)
        {
            // A weekly summary has no venue, so Location is "-". Time and Pace come from the best
            // run of the week rather than from a single run.
            return new Event
            {
                Date = summary.StartDate,
                FormattedDate = summary.FormattedStartDate,
                Location = "-",
                Time = summary.BestTime,
                FormattedTime = summary.FormattedBestTime,
                FormattedPosition = "-",
                AgeGrade = "-",
                Pace = summary.FormattedBestAverageSpeed,
                GenderPosition = "-",
                GenderLabelText = "Gender Position: ",
                TotalRunsToDate = "-",
                Week = summary.Week,
                RunCount = summary.RunCount,
                EventTypeName = summary.EventTypeName,
                EventType = summary.EventType,
                AthleteName = athleteName,
                AthleteBarcode = athleteBarcode,
                AtheletIsSupporter = atheletIsSupporter
            };
        }

        /// <summary>
        /// Volunteering rows have no time or pace, and the role name fills the Role field.
        /// </summary>
        public static Event FromVolunteer(VolunteerSummary summary, string athleteName = null, string athleteBarcode = null, bool atheletIsSupporter = false)
        {
            // No time, pace or gender fields are set, so Time stays TimeSpan.Zero and
            // FormattedTime, Pace and GenderLabelText stay null. Name takes the full event name
            // and Location the short name.
            return new Event
            {
                Date = summary.Date,
                FormattedDate = summary.FormattedDate,
                Location = summary.EventShortName,
                Name = summary.EventName,
                EventTypeName = summary.EventTypeName,
                EventType = summary.EventType,
                Achievements = summary.Achievements,
                HasAchievements = summary.Achievements != null && summary.Achievements.Any(),
                TotalAchievements = summary.Achievements != null ? summary.Achievements.Count() : 0,
                Role = summary.RoleName,
                RunNumber = summary.RunNumber,
                AthleteName = athleteName,
                AthleteBarcode = athleteBarcode,
                AtheletIsSupporter = atheletIsSupporter,
                ShowEventNumberWarning = summary.Date > _changeToVolunteeringCreditsDate
            };
        }

        /// <summary>
        /// A completed challenge appears as a row on its completion date with only its name and
        /// type.
        /// </summary>
        public static Event FromChallenge(ValsanoChallenge challenge)
        {
            // No athlete arguments are accepted, so AthleteName and AthleteBarcode stay null and
            // AtheletIsSupporter is false. Location is also left null, not "-".
            return new Event
            {
                Date = challenge.CompletionDate,
                FormattedDate = challenge.FormattedDate,
                Name = challenge.Name,
                EventType = challenge.EventType,
                EventTypeName = challenge.EventTypeName
            };
        }
    }
}
