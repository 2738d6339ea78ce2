// Stand-in for the Microsoft.Maui.Maps types of Microsoft.Maui.Controls.Maps, which no registry
// serves: a region of the map, given by its centre and its height and width in degrees.
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Maps
{
    /// <summary>
    /// A rectangular region around a centre. Spans with the same centre and extents are equal, so
    /// setting a bindable property to an equal span raises no change.
    /// </summary>
    public sealed class MapSpan : IEquatable<MapSpan>
    {
        /// <summary>Metres in one degree of latitude (and of longitude at the equator).</summary>
        private const double MetersPerDegree = 2 * Math.PI * 6371000d / 360d;

        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center ?? throw new ArgumentNullException(nameof(center));
            LatitudeDegrees = Math.Abs(latitudeDegrees);
            LongitudeDegrees = Math.Abs(longitudeDegrees);
        }

        public Location Center { get; }

        /// <summary>The span's height, in degrees of latitude.</summary>
        public double LatitudeDegrees { get; }

        /// <summary>The span's width, in degrees of longitude.</summary>
        public double LongitudeDegrees { get; }

        /// <summary>
        /// Half the span's shorter side on the ground: the largest circle around the centre that the
        /// span holds. A span made by FromCenterAndRadius gives back its radius.
        /// </summary>
        public Distance Radius
        {
            get
            {
                var height = LatitudeDegrees * MetersPerDegree;
                var width = LongitudeDegrees * MetersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180d);
                return new Distance(Math.Min(height, Math.Abs(width)) / 2d);
            }
        }

        /// <summary>
        /// The span that just holds a circle of the given radius around the centre: as many degrees of
        /// latitude as the diameter covers, and as many of longitude as it covers at that latitude.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Location center, Distance radius)
        {
            if (center == null)
                throw new ArgumentNullException(nameof(center));

            var latitudeDegrees = 2d * radius.Meters / MetersPerDegree;
            // Near the poles a degree of longitude shrinks to nothing; the width is capped at the
            // whole globe.
            var cos = Math.Cos(center.Latitude * Math.PI / 180d);
            var longitudeDegrees = cos > 1e-9 ? Math.Min(360d, latitudeDegrees / cos) : 360d;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        public bool Equals(MapSpan other) =>
            other is not null &&
            Center.Latitude.Equals(other.Center.Latitude) &&
            Center.Longitude.Equals(other.Center.Longitude) &&
            LatitudeDegrees.Equals(other.LatitudeDegrees) &&
            LongitudeDegrees.Equals(other.LongitudeDegrees);

        public override bool Equals(object obj) => obj is MapSpan other && Equals(other);

        public override int GetHashCode() =>
            HashCode.Combine(Center.Latitude, Center.Longitude, LatitudeDegrees, LongitudeDegrees);

        public static bool operator ==(MapSpan left, MapSpan right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(MapSpan left, MapSpan right) => !(left == right);

        public override string ToString() =>
            $"[{Center.Latitude}, {Center.Longitude}] {LatitudeDegrees}° x {LongitudeDegrees}°";
    }
}
