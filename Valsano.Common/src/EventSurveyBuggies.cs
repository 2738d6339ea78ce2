/*
 * Survey answer on whether buggies suit the event; Unselected is the zero default.
 */
namespace Valsano.Common
{
    public enum EventSurveyBuggies
    {
        Unselected,
        Yes,
        No,
        Unsure
    }
}
