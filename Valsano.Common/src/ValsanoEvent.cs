/*
 * One event occurrence with its type and its results. Results starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoEvent
    {
        public string Number { get; set; }

        public EventType EventType { get; set; }

        public IEnumerable<ValsanoResult> Results { get; set; }

        public ValsanoEvent()
        {
            Results = new List<ValsanoResult>();
        }
    }
}
