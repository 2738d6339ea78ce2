/*
 * Survey answer for the course elevation band; Unselected is the zero default.
 */
namespace Valsano.Common
{
    public enum EventSurveyElevation
    {
        Unselected,
        LessThan20,
        Between20And50,
        Between51And100,
        GreaterThan100,
        Unsure
    }
}
