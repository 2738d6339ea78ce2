/*
 * One run result in a participant's history. It holds stored fields plus display properties marked
 * JsonIgnore, so JSON carries only the raw values. Achievements is also left out of JSON and
 * starts as an empty list. PB and TotalRunsToDate are written by
 * ValsanonerDetailed.ActivitiesChanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanonerRecentSummary
    {
        public int EventId { get; set; }

        public string ShortName { get; set; }

        public DateTime Date { get; set; }

        public int GenderPosition { get; set; }

        public int OverallPosition { get; set; }

        public TimeSpan Time { get; set; }

        public float AgeGrade { get; set; }

        public string AgeCategory { get; set; }

        public EventType EventType { get; set; }

        [JsonIgnore]
        public List<Achievement> Achievements { get; set; }

        /// <summary>
        /// Set by ValsanonerDetailed.ActivitiesChanged. It is true when this run beat every earlier
        /// time of the same event type.
        /// </summary>
        public bool PB { get; set; }

        public bool IsFirstTimer { get; set; }

        public string Name { get; set; }
        public string BaseUrl { get; set; }

        public int RunNumber { get; set; }
        
        public bool IsAssisted { get; set; }

        /// <summary>
        /// Set by ValsanonerDetailed.ActivitiesChanged and not by the data source.
        /// </summary>
        public int TotalRunsToDate { get; set; }

        public int TotalAthletes { get; set; }

        public int TotalVolunteers { get; set; }

        [JsonIgnore]
        public string FormattedAgeGrade 
        {
            get
            {
                // An age grade of 0 is shown as "-". Otherwise it is shown with a percent sign, so
                // 65.5 gives "65.5%".
                return this.AgeGrade == 0 ? "-" : $"{AgeGrade}%";
            }
        }

        [JsonIgnore]
        public string FormattedAverageSpeed
        {
            get
            {
                // Passes whether the run is a JuniorValsano, so the pace can use the matching
                // distance.
                return TimeParser.CalculateAndFormatPace(Time, EventType == EventType.JuniorValsano);
            }
        }

        [JsonIgnore]
        public string FormattedDate
        {
            get
            {
                return DateParser.ToDateAgo(Date, "dd MMMM yyyy");
            }
        }

        [JsonIgnore]
        public string FormattedShortDate
        {
            get
            {
                return DateParser.ToDateAgo(Date, "dd MMM yyyy");
            }
        }

        [JsonIgnore]
        public string FormattedTime 
        {
            get
            {
                // Unlike ValsanonerEventSummary.FormattedTime, a zero time is formatted here, not
                // replaced with "-".
                return TimeParser.FormatTime(Time);
            }
        }

        [JsonIgnore]
        public string FormattedGenderPosition 
        { 
            get
            {
                // A position of 0 is shown as "-".
                return GenderPosition == 0 ? "-" : GenderPosition.ToString();
            }
        }

        [JsonIgnore]
        public int Distance 
        {
            get
            {
                // Gives 2 for JuniorValsano and 5 otherwise, the same per-run distances
                // ValsanonerEventSummary uses.
                return EventType == EventType.JuniorValsano ? 2 : 5;
            }
        }

        [JsonIgnore]
        public string EventTypeName 
        {
            get
            {
                // Any type other than Valsano is shown as "junior".
                return EventType == EventType.Valsano ? "valsano" : "junior";
            }
        }

        public ValsanonerRecentSummary()
        {
            Achievements = new List<Achievement>();
        }
    }
}
