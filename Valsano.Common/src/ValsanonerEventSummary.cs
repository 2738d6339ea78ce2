/*
 * A per-event total of a participant's runs, built by ValsanonerDetailed.ActivitiesChanged. The
 * properties marked JsonIgnore are display text and are left out of JSON serialization.
 */
using Newtonsoft.Json;
using System;

namespace Valsano.Common
{
    public class ValsanonerEventSummary
    {
        /// <summary>
        /// Counts 2 km per JuniorValsano run and 5 km otherwise. For example, 12 junior runs give
        /// "24 km" and 12 other runs give "60 km".
        /// </summary>
        [JsonIgnore]
        public string FormattedDistance
        {
            get
            {
                return $"{Runs * (EventType == EventType.JuniorValsano ? 2 : 5)} km";
            }
        }

        public string ShortName { get; set; }

        public int Runs { get; set; }

        public int BestGenderPosition { get; set; }

        public int BestOverallPosition { get; set; }

        public TimeSpan Time { get; set; }

        [JsonIgnore]
        public string FormattedTime 
        {
            get
            {
                // A zero time is shown as "-" instead of being formatted.
                return Time == TimeSpan.Zero ? "-" : TimeParser.FormatTime(Time);
            }
        }

        public string Name { get; set; }

        public DateTime LastVisitedDate { get; set; }

        public EventType EventType { get; set; }

        [JsonIgnore]
        public string FormattedLastVisitedDate 
        { 
            get
            {
                return DateParser.ToDateAgo(LastVisitedDate, "dd MMM yyyy");
            }
        }

        [JsonIgnore]
        public string FormattedBestGenderPosition 
        { 
            get
            {
                // A position of 0 means there is none and is shown as "-".
                return BestGenderPosition == 0 ? "-" : BestGenderPosition.ToString();
            }
        }

        [JsonIgnore]
        public string FormattedBestOverallPosition
        {
            get
            {
                return BestOverallPosition == 0 ? "-" : BestOverallPosition.ToString();
            }
        }

        public int Volunteers { get; set; }
    }
}
