/*
 * Holds a country's display data, its flag image, and its sub-regions and special events. The
 * constructor creates both collections empty, so callers can add to them or loop over them without
 * a null check.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class ValsanoCountry
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// ValsanoLocation uses this flag when no region-specific flag matches.
        /// </summary>
        public string FlagSrc { get; set; }

        public bool IsActive { get; set; }

        public System.Collections.Generic.IList<ValsanoRegion> SubRegions { get; set; }

        public System.Collections.Generic.IList<SpecialEvent> SpecialEvents { get; set; }

        public ValsanoCountry()
        {
            SpecialEvents = new List<SpecialEvent>();
            SubRegions = new List<ValsanoRegion>();
        }
    }
}
