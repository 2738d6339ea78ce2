using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// Bag of all the Valsanoners.
    /// </summary>
    public class ValsanonerLookups
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValsanonerLookups" /> class.
        /// </summary>
        public ValsanonerLookups()
        {
            // The empty start means an unfilled lookup bag enumerates to nothing; because the
            // property is an IEnumerable, callers cannot add through it.
            this.Valsanoners = new List<ValsanonerLookup>();
        }

        /// <summary>
        /// Gets or sets the valsanoners.
        /// </summary>
        /// <value>
        /// The valsanoners.
        /// </value>
        public IEnumerable<ValsanonerLookup> Valsanoners { get; set; }
    }
}
