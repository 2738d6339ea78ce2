/*
 * Statistics for one event, and the source of the special events that location next-event dates
 * are checked against.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// Statistics for one event. SpecialEvents starts empty, which NextEvent in ValsanoLocation
    /// relies on.
    /// </summary>
    public class ValsanoEventStats
    {
        public int EventNumber { get; set; }

        public int RunNumber { get; set; }

        public int AverageRunners { get; set; }

        public int AverageVolunteers { get; set; }

        public System.TimeSpan StartTime { get; set; }

        public System.DateTime Date { get; set; }

        public List<SpecialEvent> SpecialEvents { get; set; }

        /// <summary>
        /// A RunNumber of zero or below counts as not available.
        /// </summary>
        public bool RunNumberAvailable
        {
            get
            {
                return RunNumber > 0;
            }
        }

        public ValsanoEventStats()
        {
            SpecialEvents = new List<SpecialEvent>();
        }
    }
}
