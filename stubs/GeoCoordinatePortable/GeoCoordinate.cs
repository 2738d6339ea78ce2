// Replacement for the GeoCoordinatePortable package, which no registry serves: a point on the
// earth and the great-circle distance between two points.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        private const double EarthRadiusInMeters = 6376500.0;

        public double Latitude { get; }
        public double Longitude { get; }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Distance in metres along the earth's surface, by the haversine formula.
        /// </summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            var latitude1 = Latitude * Math.PI / 180.0;
            var latitude2 = other.Latitude * Math.PI / 180.0;
            var deltaLatitude = latitude2 - latitude1;
            var deltaLongitude = (other.Longitude - Longitude) * Math.PI / 180.0;

            var a = Math.Pow(Math.Sin(deltaLatitude / 2.0), 2.0) +
                    Math.Cos(latitude1) * Math.Cos(latitude2) * Math.Pow(Math.Sin(deltaLongitude / 2.0), 2.0);

            return EarthRadiusInMeters * 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));
        }
    }
}
