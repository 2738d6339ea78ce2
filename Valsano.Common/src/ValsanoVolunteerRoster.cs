/*
 * One date's volunteer roster: Positions starts as an empty list, and FormattedDate renders Date
 * through DateParser with the "dd MMMM yyyy" pattern.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoVolunteerRoster
    {
        public DateTime Date { get; set; }
        public string FormattedDate { get => DateParser.ToDateAgo(Date, "dd MMMM yyyy"); }
        public IEnumerable<ValsanoVolunteerPosition> Positions { get; set; }
        public ValsanoVolunteerRoster()
        {
            Positions = new List<ValsanoVolunteerPosition>();
        }
    }
}
