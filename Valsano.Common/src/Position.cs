/*
 * Geographic point as latitude and longitude in double precision.
 */
namespace Valsano.Common
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
