/*
 * Lists the five icon kinds a map pin can take.
 */
namespace Valsano.Models
{
    public enum PinIconType
    {
        Normal,

        Junior,

        Visited,

        CancelledThisWeek,

        CancelledInFuture
    }
}
