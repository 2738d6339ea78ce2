/*
 * Holds one age-category result and derives display text from it. The Formatted properties carry
 * Newtonsoft's JsonIgnore, so only the raw fields are serialized.
 */
using Newtonsoft.Json;

namespace Valsano.Common
{
    public class AgeCategoryRecord
    {
        public int RunNumber { get; set; }
        public DateTime Date { get; set; }
        public string AgeCategory { get; set; }
        public string AthleteId { get; set; }
        public TimeSpan Time { get; set; }
        public string AgeGrade { get; set; }
        public string AthleteName { get; set; }
        public string ClubName { get; set; }
        public EventType EventType { get; set; }

        [JsonIgnore]
        public string FormattedDate => DateParser.ToDateAgo(Date, "dd MMM yyyy");

        [JsonIgnore]
        public string FormattedTime => TimeParser.FormatTime(Time);

        /// <summary>
        /// The pace helper gets true only when EventType is JuniorValsano, so it can tell junior
        /// events apart from the rest.
        /// </summary>
        [JsonIgnore]
        public string FormattedAverageSpeed => TimeParser.CalculateAndFormatPace(Time, EventType == EventType.JuniorValsano);
    }
}
