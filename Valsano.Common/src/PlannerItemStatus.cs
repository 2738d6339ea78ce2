/*
 * Planner slot state: nothing set, planned, or marked as not attending.
 */
namespace Valsano.Common
{
    public enum PlannerItemStatus
    {
        Empty,
        Planned,
        NotAttending
    }
}
