/*
 * Survey answer for course terrain; Unselected is the zero default.
 */
namespace Valsano.Common
{
    public enum EventSurveyTerrain
    {
        Unselected,
        Surfaced,
        Trails,
        Grass,
        Mixed,
        Unsure
    }
}
