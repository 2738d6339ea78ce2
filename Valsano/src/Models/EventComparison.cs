/*
 * Holds side-by-side comparison rows for an event, with your results and theirs kept as display
 * strings. FromEvent converts an Event into an item: Valsano and JuniorValsano events carry their
 * time, position, age grade and pace, and every other type gets N/A for all four. The volunteering
 * flag is passed through unchanged in both cases.
 */
using Valsano.Common;

namespace Valsano.Models
{
    public class EventComparison
    {
        public string EventDate { get; set; }
        public string EventShortName { get; set; }
        public string EventNumber { get; set; }
        public EventComparisonItem Yours { get; set; }
        public EventComparisonItem Theirs { get; set; }
    }

    public class EventComparisonItem
    {
        public string Time { get; set; }
        public string Position { get; set; }
        public string AgeGrade { get; set; }
        public string Pace { get; set; }
        public bool HasVolunteered { get; set; }

        public string FormattedHasVolunteered => HasVolunteered ? "Yes" : "No";

        public static EventComparisonItem FromEvent(Event valsano, bool hasVolunteered)
        {
            if(valsano.EventType == EventType.Valsano || valsano.EventType == EventType.JuniorValsano)
            {
                return new EventComparisonItem
                {
                    AgeGrade = valsano.AgeGrade,
                    Pace = valsano.Pace,
                    Position = valsano.Position.ToString(),
                    Time = valsano.FormattedTime,
                    HasVolunteered = hasVolunteered
                };
            }

            // Every event type other than Valsano and JuniorValsano ends up here.
            return new EventComparisonItem
            {
                AgeGrade = "N/A",
                Pace = "N/A",
                Position = "N/A",
                Time = "N/A",
                HasVolunteered = hasVolunteered
            };
        }
    }
}
