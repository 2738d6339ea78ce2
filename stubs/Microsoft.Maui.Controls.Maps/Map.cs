// Stand-in for Microsoft.Maui.Controls.Maps, which no registry serves: the Map control as a plain
// view. It holds the pins, map elements, map type, user-location switch and visible region the app
// sets, so the app's code runs and a host can read them; nothing is drawn.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;

namespace Microsoft.Maui.Controls.Maps
{
    /// <summary>
    /// A map. Used by the app's MapEx (VisibleRegion and its change notice, MoveToRegion, MapClicked,
    /// IsShowingUserProperty), MainPage (Pins, MapElements) and MapView.3 (MapType).
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(
            nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(
            nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        private static readonly BindablePropertyKey VisibleRegionPropertyKey = BindableProperty.CreateReadOnly(
            nameof(VisibleRegion), typeof(MapSpan), typeof(Map), null);

        public static readonly BindableProperty VisibleRegionProperty = VisibleRegionPropertyKey.BindableProperty;

        private readonly ObservableCollection<Pin> _pins = new();
        private readonly ObservableCollection<MapElement> _mapElements = new();

        /// <summary>Raised when the map (not a pin) is tapped, with the tapped position.</summary>
        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>Whether the map shows the user's own position.</summary>
        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        /// <summary>
        /// The region the map shows: null until the first MoveToRegion, then the region last moved
        /// to. Each change raises PropertyChanged with the name "VisibleRegion".
        /// </summary>
        public MapSpan VisibleRegion
        {
            get => (MapSpan)GetValue(VisibleRegionProperty);
            private set => SetValue(VisibleRegionPropertyKey, value);
        }

        /// <summary>The pins on the map.</summary>
        public IList<Pin> Pins => _pins;

        /// <summary>The polygons, lines and other shapes on the map.</summary>
        public IList<MapElement> MapElements => _mapElements;

        /// <summary>
        /// Shows the given region. With nothing to draw, the map shows exactly the region asked for,
        /// so it becomes the VisibleRegion at once.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null)
                throw new ArgumentNullException(nameof(mapSpan));

            VisibleRegion = mapSpan;
        }

        /// <summary>
        /// What a tap on the map does: raises MapClicked with the position. A phone's stand-in calls
        /// this to tap the map; the app itself never does.
        /// </summary>
        public void SendMapClicked(Location location)
        {
            MapClicked?.Invoke(this, new MapClickedEventArgs(location));
        }
    }

    /// <summary>The position of a tap on the map.</summary>
    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Location location)
        {
            Location = location;
        }

        public Location Location { get; }
    }
}
