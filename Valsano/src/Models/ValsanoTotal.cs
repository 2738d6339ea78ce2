/*
 * Totals for one year: runs, volunteer count, best time and best age grade, with text for display.
 */
using Valsano.Common;
using System;

namespace Valsano.Models
{
    public class ValsanoTotal
    {
        public int Year { get; set; }
        public int Runs { get; set; }
        public int Volunteers { get; set; }
        public TimeSpan BestTime { get; set; }
        public float BestAgeGrade { get; set; }
        public string FormattedBestTime => TimeParser.FormatTime(BestTime);
        /// <summary>
        /// A grade of 65.5 gives "65.5%", using the current culture's number format.
        /// </summary>
        public string FormattedBestAgeGrade => $"{BestAgeGrade}%";
    }
}
