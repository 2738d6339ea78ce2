/*
 * Summary of one freedom run, with display strings computed from its date and time and fixed
 * event-type values; the JsonIgnore members are derived and left out of serialization.
 */
using Newtonsoft.Json;
using System;

namespace Valsano.Common
{
    public class FreedomRunSummary
    {
        public string ShortName { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        [JsonIgnore]
        public string FormattedDate => DateParser.ToDateAgo(this.Date, "dd MMMM yyyy");
        [JsonIgnore]
        public string FormattedTime => TimeParser.FormatTime(this.Time);
        /// <summary>
        /// Pace is treated as junior when ShortName contains "junior" (case-sensitive); a null
        /// ShortName counts as not junior.
        /// </summary>
        [JsonIgnore]
        public string FormattedAverageSpeed => TimeParser.CalculateAndFormatPace(this.Time, this.ShortName != null && this.ShortName.Contains("junior"));
        [JsonIgnore]
        public EventType EventType => EventType.Freedom;
        [JsonIgnore]
        public string EventTypeName => "freedom";
    }
}
