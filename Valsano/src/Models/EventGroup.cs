/*
 * Holds a titled list of ValsanoLocation items, and ToString returns an empty string.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Models
{
    public class EventGroup : List<ValsanoLocation>
    {
        public string GroupName { get; set; }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
