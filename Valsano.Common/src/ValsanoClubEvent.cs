/*
 * One event in club results: names, event number as a string, athlete count and member results.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoClubEvent
    {
        public string EventName { get; set; }
        public string ShortName { get; set; }
        public string EventNumber { get; set; }

        public int TotalAthletes { get; set; }

        /// <summary>
        /// Parses EventNumber, e.g. "42" gives 42; null, non-numeric or out-of-range text makes
        /// int.Parse throw, and the catch returns 0.
        /// </summary>
        public int EventNumberAsNumber 
        {
            get
            {
                try
                {
                    return int.Parse(EventNumber);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public IEnumerable<ValsanoClubMemberResult> Results { get; set; }
    }
}
