/*
 * Survey answer for lap count; OutAndBack comes last, after Unsure, as value 8.
 */
namespace Valsano.Common
{
    public enum EventSurveyLaps
    {
        Unselected,
        One,
        Two,
        Three,
        Four,
        Five,
        FivePlus,
        Unsure,
        OutAndBack
    }
}
