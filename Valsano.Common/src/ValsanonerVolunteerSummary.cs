/*
 * A volunteer role and how many times it was done.
 */
namespace Valsano.Common
{
    public class ValsanonerVolunteerSummary
    {
        public string Role { get; set; }
        public int Times { get; set; }
    }
}
