/*
 * Holds a club's name and id, with a flag for whether it can be added.
 */
namespace Valsano.Common
{
    public class ClubLookup
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public bool CanBeAdded { get; set; }
    }
}
