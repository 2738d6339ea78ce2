/*
 * Holds the region and event lists, and the constructor starts both as empty lists so callers can
 * add to them without null checks.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Models
{
    public class EventData
    {
        public List<ValsanoRegion> Regions { get; set; }
        public List<ValsanoLocation> Events { get; set; }

        public EventData()
        {
            Regions = new List<ValsanoRegion>();
            Events = new List<ValsanoLocation>();
        }
    }
}
