/*
 * Special event state; Unknown is the zero default until on or off is known.
 */
namespace Valsano.Common
{
    public enum SpecialEventStatus
    {
        Unknown,
        On,
        Off
    }
}
