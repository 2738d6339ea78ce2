/*
 * Holds one athlete's age-graded result, with display text for the time and the grade.
 */
namespace Valsano.Common
{
    public class AgeGradeSummary
    {
        public string AthleteName { get; set; }
        public string AthleteId { get; set; }
        public TimeSpan Time { get; set; }
        public float AgeGrade { get; set; }
        public int Position { get; set; }
        public string BackgroundColour { get; set; }

        public string FormattedTime => TimeParser.FormatTime(Time);
        /// <summary>
        /// Uses the float's default text in the current culture, so 72.5 shows as "72.5%".
        /// </summary>
        public string FormattedAgeGrade => $"{AgeGrade}%";
    }
}
