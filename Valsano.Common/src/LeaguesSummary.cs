/*
 * Wrapper for a list of league summaries, initialised empty.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class LeaguesSummary
    {
        public LeaguesSummary()
        {
            this.Leagues = new List<LeagueSummary>();
        }

        public List<LeagueSummary> Leagues { get; set; }
    }
}
