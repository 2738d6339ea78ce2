/*
 * Holds a club's results grouped by event.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoClubResults
    {
        public IEnumerable<ValsanoClubEvent> Events { get; set; }
    }
}
