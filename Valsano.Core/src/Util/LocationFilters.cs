/*
 * Builds LocationTag filters, each pairing a readable Label and an Id prefix with a Predicate that
 * tests a single location. The text filters compare a location's ShortName with the caller's
 * strings, ignoring case. The other filters test average attendance, distance from a given
 * position, the calculated next event number, or the start time. The methods share no state. Each
 * predicate closes over its arguments, so a passed-in sequence is enumerated once to build the
 * label and again on every predicate call.
 */
using Valsano.Common;

namespace Valsano.Core.Util;

public static class LocationFilters
{
    /// <summary>
    /// Matches when ShortName equals any given name, ignoring case. An empty sequence makes Any
    /// false, so the filter matches nothing; this holds for every sequence-based filter here.
    /// </summary>
    public static LocationTag GetExactNameFilter(IEnumerable<string> shortNames)
    {
        return new LocationTag
        {
            Id = "ExactName-",
            Label = "Exact name " + string.Join(",", shortNames),
            Predicate = location => shortNames.Any(x => location.ShortName.Equals(x, StringComparison.InvariantCultureIgnoreCase)),
        };
    }

    /// <summary>
    /// Each string is tried as a prefix, so "North" and "South" together match both "Northfield"
    /// and "Southbank".
    /// </summary>
    public static LocationTag GetStartsWithFilter(IEnumerable<string> lettersOrPhrases)
    {
        return new LocationTag
               {
                   Id = "StartsWith-",
                   Label = "Starts with " + string.Join(",", lettersOrPhrases),
                   Predicate = location => lettersOrPhrases.Any(x => location.ShortName.StartsWith(x, StringComparison.InvariantCultureIgnoreCase)),
               };
    }

    /// <summary>
    /// Works like the starts-with filter but tests suffixes, also ignoring case.
    /// </summary>
    public static LocationTag GetEndsWithFilter(IEnumerable<string> lettersOrPhrases)
    {
        return new LocationTag
               {
                   Id = "EndsWith-",
                   Label = "Ends with " + string.Join(",", lettersOrPhrases),
                   Predicate = location => lettersOrPhrases.Any(x => location.ShortName.EndsWith(x, StringComparison.InvariantCultureIgnoreCase)),
               };
    }

    /// <summary>
    /// Matches when any phrase appears anywhere inside ShortName.
    /// </summary>
    public static LocationTag GetContainsFilter(IEnumerable<string> phrases)
    {
        return new LocationTag
               {
                   Id = "Contains-",
                   Label = "Contains " + string.Join(",", phrases),
                   Predicate = location => phrases.Any(x => location.ShortName.Contains(x, StringComparison.InvariantCultureIgnoreCase)),
               };
    }

    /// <summary>
    /// The containment runs the other way from the contains filter: ShortName must appear inside
    /// one of the phrases. For example, the phrase "Riverside Park" matches a location named
    /// "park".
    /// </summary>
    public static LocationTag GetIsInFilter(IEnumerable<string> phrases)
    {
        return new LocationTag
               {
                   Id = "IsIn-",
                   Label = "Is in " + string.Join(",", phrases),
                   Predicate = location => phrases.Any(x => x.Contains(location.ShortName, StringComparison.InvariantCultureIgnoreCase)),
               };
    }

    /// <summary>
    /// Both bounds are inclusive, so with 100-200, averages of 100 and of 200 both match. A min
    /// above max matches nothing.
    /// </summary>
    public static LocationTag GetAttendanceFilter(int min, int max)
    {
        return new LocationTag
               {
                   Id = "Attendance-",
                   Label = $"Attendance {min}-{max}",
                   Predicate = location => location.Stats.AverageRunners >= min && location.Stats.AverageRunners <= max,
               };
    }

    public static LocationTag GetDistanceFilter(Position compare, double maxDistance, UnitsOfMeasure unitsOfMeasure)
    {
        // Any value other than Imperial is treated as metric, for both the label and the
        // comparison.
        string unit = unitsOfMeasure == UnitsOfMeasure.Imperial ? "miles" : "kilometres";
        return new LocationTag
               {
                   Id = "Distance-",
                   Label = $"Within {maxDistance} {unit}",
                   Predicate = (location) =>
                   {
                       var locationPosition = new GeoCoordinatePortable.GeoCoordinate(location.Position.Latitude, location.Position.Longitude);
                       // Built on every call, although compare never changes between locations.
                       var comparePosition = new GeoCoordinatePortable.GeoCoordinate(compare.Latitude, compare.Longitude);
                       // GetDistanceTo returns metres, which is why the result is divided by 1000
                       // to get kilometres.
                       double distanceInMeters = locationPosition.GetDistanceTo(comparePosition);
                       double distanceInKilometers = distanceInMeters / 1000.0;
                       // Converts kilometres to miles, so 16.0934 km gives 10 miles. The
                       // comparison below checks against maxDistance in the unit the caller
                       // picked.
                       double distanceInMiles = distanceInKilometers / 1.6093445;
                       // The boundary is inclusive. For example, a location 8 km away with
                       // maxDistance 5 gives about 4.97 miles and passes under Imperial, but fails
                       // under metric because 8 > 5.
                       return unitsOfMeasure == UnitsOfMeasure.Imperial ? distanceInMiles <= maxDistance : distanceInKilometers <= maxDistance;
                   },
               };
    }

    public static LocationTag GetEventNumberFilter(IEnumerable<int> numbers)
    {
        // DateTime.MinValue marks no date, which also leaves the date off the label.
        return GetEventNumberFilter(numbers, DateTime.MinValue);
    }

    /// <summary>
    /// On each predicate call, the location's next event number is recalculated and then checked
    /// against every given number. The label shows the date as dd/MM/yy.
    /// </summary>
    public static LocationTag GetEventNumberFilter(IEnumerable<int> numbers, DateTime date)
    {
        return new LocationTag
               {
                   Id = "EventNumber-",
                   Label = "Event number " + string.Join(",", numbers) + (date != DateTime.MinValue ? $" on {date:dd/MM/yy}" : string.Empty),
                   Predicate = location =>
                   {
                       // DateTime.MinValue means no date was given, so the next event number is
                       // worked out without a date.
                       int nextEventNumber = date == DateTime.MinValue ? location.CalculateNextEventNumber() : location.CalculateNextEventNumber(date);
                       // Locations without run numbers never match, whatever their calculated
                       // number is.
                       return location.Stats.RunNumberAvailable && numbers.Any(y => nextEventNumber == y);
                   },
               };
    }

    /// <summary>
    /// The label shows only hours and minutes, but the comparison is exact. A startTime of 9:00:30
    /// is labelled 09:00, yet it matches only locations whose start time includes those 30 seconds.
    /// </summary>
    public static LocationTag GetStartTimeFilter(TimeSpan startTime)
    {
        return new LocationTag
               {
                   Id = "StartTime-",
                   Label = $"Start time {startTime:hh\\:mm}",
                   Predicate = location => location.Stats.StartTime == startTime,
               };
    }
}
