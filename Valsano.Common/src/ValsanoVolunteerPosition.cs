/*
 * Roster slot; IsFilled is true only when VolunteerName holds non-whitespace text.
 */
namespace Valsano.Common
{
    public class ValsanoVolunteerPosition
    {
        public string PositionName { get; set; }
        public string VolunteerName { get; set; }
        public bool IsFilled => !string.IsNullOrWhiteSpace(VolunteerName);
    }
}
