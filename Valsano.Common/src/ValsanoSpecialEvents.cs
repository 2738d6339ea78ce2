using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoSpecialEvents
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValsanoSpecialEvents" /> class.
        /// </summary>
        public ValsanoSpecialEvents()
        {
            // Events starts as an empty list so a year with no special events enumerates cleanly.
            this.Events = new List<ValsanoSpecialEvent>();
        }

        /// <summary>
        /// Gets or sets the events.
        /// </summary>
        /// <value>
        /// The events.
        /// </value>
        public IEnumerable<ValsanoSpecialEvent> Events { get; set; }
    }
}
