/*
 * Holds one athlete's result row, with display text for the time and the run count.
 */
namespace Valsano.Common
{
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

        public string FormattedTime => TimeParser.FormatTime(Time);

        /// <summary>
        /// Adds "s" only when NumberOfRuns is above 1. For example, 1 gives "1 Run" and 3 gives "3
        /// Runs".
        /// </summary>
        public string FormattedNumberOfRuns => $"{NumberOfRuns} Run{(NumberOfRuns > 1 ? "s" : string.Empty)}";
    }
}
