/*
 * Options passed when navigating to event search: whether a selection may be set, event type and
 * date filters, and a list of country IDs that starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class SearchValsanosNavigationArgs
    {
        public bool AllowSet { get; set; }
        public EventType EventTypeFilter { get; set; }
        public DateTimeOffset EventDate { get; set; }
        public List<int> CountriesFilter { get; set; }
        public SearchValsanosNavigationArgs()
        {
            CountriesFilter = new List<int>();
        }
    }
}
