/*
 * Wraps any stats payload with its last refresh time and last refresh attempt time.
 */
using System;

namespace Valsano.Common
{
    public class ValsanoStats<T>
    {
        public DateTime LastRefreshDate { get; set; }

        public DateTime LastRefreshAttemptDate { get; set; }

        public T Stats { get; set; }
    }
}
