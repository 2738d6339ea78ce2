/*
 * Predicts the run number of a location's upcoming event from its last known run number and date.
 * The first method adds the missed weekly events and the special events since then. The second
 * also adds the weeks from now to a target date, plus special events and minus cancellations in
 * that window.
 */
using System.Linq;

namespace Valsano.Common
{
    public static class EventNumberCalculator
    {
        public static int CalculateNextEventNumber(this ValsanoLocation location)
        {
            // Returns 0 when the stats carry no run number.
            if (!location.Stats.RunNumberAvailable)
            {
                return 0;
            }
            
            // Counts special events only for the Valsano type. Each date is shifted back a year
            // and counts when that earlier date lies on or after the stats date and before now.
            var additionalSpecialEvents = location.ValsanoType == EventType.Valsano ? location.ValsanoCountry.SpecialEvents
                .Count(x => x.Date.AddYears(-1) >= location.Stats.Date && x.Date.AddYears(-1) < DateTime.Now) : 0;

            // Saturday is the weekly day for the Valsano type and Sunday for every other type.
            return location.Stats.RunNumber + 1 +
                   DateParser.WeeksPastDate(location.Stats.Date,
                       location.ValsanoType == EventType.Valsano ? DayOfWeek.Saturday : DayOfWeek.Sunday) +
                   additionalSpecialEvents;
        }

        public static int CalculateNextEventNumber(this ValsanoLocation location, DateTimeOffset date)
        {
            var number = CalculateNextEventNumber(location);
            // Counts Sundays (Valsano) or Mondays (other types) from now to the target date. Max
            // keeps a past date from subtracting, and MinValue adds nothing.
            var weeksSinceNumberingDay = date != DateTimeOffset.MinValue ? Math.Max(0, DateParser.DaysBetween(location.ValsanoType == EventType.Valsano ? DayOfWeek.Sunday : DayOfWeek.Monday, DateTime.Now, date.Date)) : 0;
            var cancellations = location.Cancellations.Count(x => x.Date >= DateTime.Now.Date && x.Date < date);
            var specialEvents = location.ValsanoType == EventType.Valsano ? location.ValsanoCountry.SpecialEvents
                .Count(x => x.Date >= DateTime.Now.Date && x.Date < date) : 0;

            // Example: base 101, two numbering days ahead, one special event and one cancellation
            // gives 101+2+1-1 = 103.
            return number + weeksSinceNumberingDay + specialEvents - cancellations;
        }
    }
}
