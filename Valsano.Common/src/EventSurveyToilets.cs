/*
 * Survey answer on toilets at the event; Unselected is the zero default.
 */
namespace Valsano.Common
{
    public enum EventSurveyToilets
    {
        Unselected,
        Yes,
        No,
        Unsure
    }
}
