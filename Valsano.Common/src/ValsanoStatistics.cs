/*
 * Attendance statistics made of per-week totals; the list starts empty, not null.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoStatistics
    {
        public List<ValsanoWeeklyAttendance> WeeklyAttendance { get; set; }

        public ValsanoStatistics()
        {
            WeeklyAttendance = new List<ValsanoWeeklyAttendance>();
        }
    }
}
