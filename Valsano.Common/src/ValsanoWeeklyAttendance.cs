/*
 * One week's totals of events, athletes and volunteers, with Date shown through DateParser as "dd
 * MMMM yyyy".
 */
using System;

namespace Valsano.Common
{
    public class ValsanoWeeklyAttendance
    {
        public DateTime Date { get; set; }
        public string FormattedDate { get => DateParser.ToDateAgo(Date, "dd MMMM yyyy"); }
        public int Events { get; set; }
        public int Athletes { get; set; }
        public int Volunteers { get; set; }
    }
}
