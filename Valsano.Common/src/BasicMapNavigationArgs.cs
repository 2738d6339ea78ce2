/*
 * Carries a display name and a list of locations for a basic map, each location paired with a pin
 * icon.
 */
namespace Valsano.Common
{
    public class BasicMapLocation
    {
        public PinIconType Icon { get; set; }
        public ValsanoLocation Location { get; set; }
    }

    public class BasicMapNavigationArgs
    {
        public string DisplayName { get; set; }
        public List<BasicMapLocation> Locations { get; set; }
    }
}
