/*
 * Cancellations list with two refresh timestamps; the list starts empty so it is never null after
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoCancellations
    {
        public DateTime LastRefreshDate { get; set; }

        public DateTime LastRefreshAttemptDate { get; set; }

        public List<ValsanoCancellation> Cancellations { get; set; }

        public ValsanoCancellations() 
        {
            this.Cancellations = new List<ValsanoCancellation>();
        }
    }
}
