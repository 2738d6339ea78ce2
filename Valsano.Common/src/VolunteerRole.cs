/*
 * A volunteer role name with a count.
 */
namespace Valsano.Common
{
    public class VolunteerRole
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
