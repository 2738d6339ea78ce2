/*
 * One club member's result with positions, time and the event it belongs to.
 */
using System;

namespace Valsano.Common
{
    public class ValsanoClubMemberResult
    {
        public string Name { get; set; }
        public string Barcode { get; set; }
        public int Position { get; set; }
        public int GenderPosition { get; set; }
        public TimeSpan Time { get; set; }
        public ValsanoClubEvent ValsanoClubEvent { get; set; }
        /// <summary>
        /// TimeSpan.MaxValue marks a result with no time, shown as empty.
        /// </summary>
        public string FormattedTime => this.Time != TimeSpan.MaxValue ? TimeParser.FormatTime(this.Time) : string.Empty;
        /// <summary>
        /// A zero gender position shows "-".
        /// </summary>
        public string FormattedGenderPosition => this.GenderPosition != 0 ? this.GenderPosition.ToString() : "-";
    }
}
