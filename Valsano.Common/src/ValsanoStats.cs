using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// Stats for a single Valsano.
    /// </summary>
    public class ValsanoStats
    {
        /// <summary>
        /// The last time the stats where collected.
        /// </summary>
        public DateTime LastRefreshDate { get; set; }

        /// <summary>
        /// The last time we tried to collect the stats.
        /// </summary>
        public DateTime LastRefreshAttemptDate { get; set; }

        /// <summary>
        /// The statistics for each event of the Valsano.
        /// </summary>
        public List<ValsanoEventStats> EventStats { get; set; }

        /// <summary>
        /// Starts the event list empty, so a freshly constructed instance can be enumerated or
        /// appended to without a null check.
        /// </summary>
        public ValsanoStats()
        {
            // A setter can still replace this list with null.
            EventStats = new List<ValsanoEventStats>();
        }

    }
}
