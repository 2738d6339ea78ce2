/*
 * Arguments for map navigation: the location tags to offer and an AllowSet flag.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class MapNavigationArgs
    {
        public IEnumerable<LocationTag> LocationTags { get; set; }
        public bool AllowSet { get; set; }
    }
}
