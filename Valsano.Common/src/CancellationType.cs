/*
 * Scope of an event cancellation: none, this week only, or future dates.
 */
namespace Valsano.Common
{
    public enum CancellationType
    {
        None,
        ThisWeek,
        Future
    }
}
