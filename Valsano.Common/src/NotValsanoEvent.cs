using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// A Not Valsano Event
    /// </summary>
    public class NotValsanoEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotValsanoEvent" /> class.
        /// </summary>
        public NotValsanoEvent()
        {
            // Results begins empty rather than null, so an event with no results enumerates to
            // nothing instead of throwing.
            this.Results = new List<ValsanoResult>();
        }

        /// <summary>
        /// Gets or sets the date range.
        /// </summary>
        /// <value>
        /// The date range.
        /// </value>
        public string DateRange { get; set; }

        /// <summary>
        /// Gets or sets the results.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        public IEnumerable<ValsanoResult> Results { get; set; }
    }
}
