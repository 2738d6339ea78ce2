/*
 * Describes one event location: its numeric id, full and short names, country and region codes,
 * series, status, map position and tags.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Models
{
    public class ValsanoLocation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int CountryCode { get; set; }
        public int RegionId { get; set; }
        public int Series { get; set; }
        public LocationStatus Status { get; set; }
        public Position Position { get; set; }
        public IEnumerable<LocationTag> Tags { get; set; }
    }
}
