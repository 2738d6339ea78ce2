using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// Bag of all the Clubs.
    /// </summary>
    public class ClubLookups
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClubLookups" /> class.
        /// </summary>
        public ClubLookups()
        {
            // Starts as an empty list so readers can enumerate Clubs straight away; only a setter
            // assigning null brings back a null.
            this.Clubs = new List<ClubLookup>();
        }

        /// <summary>
        /// Gets or sets the clubs.
        /// </summary>
        /// <value>
        /// The clubs.
        /// </value>
        public IEnumerable<ClubLookup> Clubs { get; set; }
    }
}
