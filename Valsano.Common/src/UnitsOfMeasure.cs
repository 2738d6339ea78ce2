/*
 * Imperial is zero, so an unset field, such as TimeParser's static setting, reads as Imperial.
 */
namespace Valsano.Common
{
    public enum UnitsOfMeasure
    {
        Imperial,
        Metric
    }
}
