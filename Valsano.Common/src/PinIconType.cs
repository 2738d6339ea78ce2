/*
 * Map pin icon kinds, combining visited, cancelled, planned and junior states, such as visited but
 * cancelled this week.
 */
namespace Valsano.Common
{
    public enum PinIconType
    {
        Normal,
        Junior,
        Visited,
        VistedCancelledThisWeek,
        VistedCancelledInFuture,
        CancelledThisWeek,
        CancelledInFuture,
        Nendy,
        Planned,
        Bullet
    }
}
