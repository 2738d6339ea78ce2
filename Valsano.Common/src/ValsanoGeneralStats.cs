/*
 * Club membership totals, split into run and volunteer lists. Both lists start empty so callers
 * can add to them directly.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoGeneralStats
    {
        public List<ClubMembershipTotal> ValsanoTotals { get; set; }

        public List<ClubMembershipTotal> VolunteerTotals { get; set; }

        public ValsanoGeneralStats()
        {
            ValsanoTotals = new List<ClubMembershipTotal>();
            VolunteerTotals = new List<ClubMembershipTotal>();
        }
    }
}
