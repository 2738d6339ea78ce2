/*
 * Volunteering data for an email address, holding a list of dated rosters that starts empty rather
 * than null.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoVolunteering
    {
        public string EmailAddress { get; set; }
        public IEnumerable<ValsanoVolunteerRoster> Rosters { get; set; }
        public ValsanoVolunteering()
        {
            Rosters = new List<ValsanoVolunteerRoster>();
        }
    }
}
