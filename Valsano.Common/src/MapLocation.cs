/*
 * Location paired with whether it was visited or volunteered at.
 */
namespace Valsano.Common
{
    public class MapLocation
    {
        public bool IsVisited { get; set; }
        public bool HasVoluntered { get; set; }
        public ValsanoLocation Location { get; set; }
    }
}
