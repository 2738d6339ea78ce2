/*
 * Holds an event's descriptive details and course records and turns them into display text. "No
 * information available" stands in where cafe, facilities, records or attendance are missing. The
 * Formatted properties carry Newtonsoft's JsonIgnore, so only the raw fields are serialized. The
 * constructor fills Records and Language, so a new instance can be read without null checks.
 */
using Newtonsoft.Json;
using Valsano.Common;
using System.Linq;

namespace Valsano.Common
{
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
        public List<CourseRecord> Records { get; set; }
        public Language Language { get; set; }
        public string Cafe { get; set; }
        public int AverageRunners { get; set; }
        public int AverageVolunteers { get; set; }

        public EventData()
        {
            Records = new List<CourseRecord>();
            
            Language = new Language()
            {
                Translations = new List<Translation>()
            };
        }

        [JsonIgnore]
        public string FormattedCafe
        {
            get
            {
                // Null and whitespace-only text both count as missing.
                if (!string.IsNullOrWhiteSpace(Cafe))
                {
                    return Cafe;
                }

                return "No information available";
            }
        }

        [JsonIgnore]
        public string FormattedFacilities
        {
            get
            {
                // Uses the same rule as the cafe: null or whitespace falls back to the
                // placeholder.
                if (!string.IsNullOrWhiteSpace(Facilities))
                {
                    return Facilities;
                }

                return "No information available";
            }
        }

        [JsonIgnore]
        public string FormattedDirections
        {
            get
            {
                // Blanks are not checked, so a missing direction still shows its heading with
                // nothing after it.
                return $"Public transport: {DirectionsByPublicTransport}\n\nOn foot: {DirectionsOnFoot}\n\nBy road: {DirectionsByCar}";
            }
        }

        [JsonIgnore]
        public string FormattedRecords
        {
            get
            {
                // Relies on Records being non-null, as the constructor sets it, unless it is later
                // replaced.
                if (!Records.Any())
                {
                    return "No information available";
                }
                
                // Each record becomes one "name - time - date" line, with the date taken from
                // CourseRecord's own Today/Yesterday/long-date text, and the lines are joined by
                // newlines.
                return string.Join("\n", Records.Select(x => $"{x.AthleteName} - {x.FormattedTime} - {x.FormattedDate}"));
            }
        }

        [JsonIgnore]
        public string FormattedAverageAttendance
        {
            get
            {
                // Both averages must be positive. For example, 120 runners with 0 volunteers shows
                // the placeholder, not a partial block.
                if (!(AverageRunners > 0 && AverageVolunteers > 0))
                {
                    return "No information available";
                }
                
                return $"{AverageRunners} runners & walkers\n{AverageVolunteers} volunteers";
            }
        }
    }
}
