/*
 * One cancellation: event number, date and reason, with display strings.
 */
using System;

namespace Valsano.Common
{
    public class ValsanoCancellation
    {
        public int EventNumber { get; set; }

        public DateTime Date { get; set; }

        public string Reason { get; set; }

        public string FormattedDate => DateParser.ToDateRelativeToWeekend(this.Date);

        /// <summary>
        /// Blank or whitespace reasons show a fixed fallback.
        /// </summary>
        public string FormattedReason => !string.IsNullOrWhiteSpace(this.Reason) ? this.Reason : "No information available";
    }
}
