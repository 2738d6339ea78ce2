/*
 * Holds the summaries of an event's past occurrences. The list starts empty so it can be looped
 * over at once.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoEventHistory
    {
        public IEnumerable<ValsanoEventHistorySummary> ResultHistorySummaries { get; set; }

        public ValsanoEventHistory()
        {
            ResultHistorySummaries = new List<ValsanoEventHistorySummary>();
        }
    }
}
