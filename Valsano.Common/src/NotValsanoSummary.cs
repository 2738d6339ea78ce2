/*
 * Weekly summary of (not)valsano runs: week number, date range, run count and best time, with
 * display strings and fixed event-type values that are not serialized.
 */
using Newtonsoft.Json;
using System;

namespace Valsano.Common
{
    public class NotValsanoSummary
    {
        public int Week { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int RunCount { get; set; }
        public TimeSpan BestTime { get; set; }
        [JsonIgnore]
        public string FormattedStartDate => DateParser.ToDateAgo(this.StartDate, "dd MMMM yyyy");
        [JsonIgnore]
        public string FormattedBestTime => TimeParser.FormatTime(this.BestTime);
        /// <summary>
        /// Pace uses the best time through the single-argument overload, so no junior flag is
        /// passed, unlike FreedomRunSummary.
        /// </summary>
        [JsonIgnore]
        public string FormattedBestAverageSpeed => TimeParser.CalculateAndFormatPace(this.BestTime);
        [JsonIgnore]
        public EventType EventType => EventType.NotValsano;
        [JsonIgnore]
        public string EventTypeName => "(not)valsano";
    }
}
