/*
 * Groups club member results for one event as a list, with display text for a grouped list header.
 * The constructor fills the list from the results and also keeps the original sequence in
 * MasterResults.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Models
{
    public class ClubEventGroup : List<ValsanoClubMemberResult>
    {
        public string DisplayName { get; set; }

        public int TotalAthletes { get; set; }

        public string EventNumber { get; set; }

        public IEnumerable<ValsanoClubMemberResult> MasterResults { get; private set; }

        public string FormattedSummary => $"{TotalAthletes} Runners | Event #{EventNumber}";

        public ClubEventGroup(IEnumerable<ValsanoClubMemberResult> results)
            : base(results)
        {
            MasterResults = results;
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
