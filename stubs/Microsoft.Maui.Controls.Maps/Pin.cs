// Stand-in for Microsoft.Maui.Controls.Maps, which no registry serves: a pin as a plain bindable
// element holding its label and position; nothing is drawn.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Controls.Maps
{
    /// <summary>
    /// A marker on a map. The app sets Location (MainPage), reads BindingContext in a
    /// MarkerClicked-style handler (MapView.3 map_Pinned), and its PinEx runs a command on
    /// MarkerClicked; the Android renderer reads Label.
    /// </summary>
    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(
            nameof(Label), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty LocationProperty = BindableProperty.Create(
            nameof(Location), typeof(Location), typeof(Pin), default(Location));

        /// <summary>Raised when the pin's marker is tapped.</summary>
        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Location Location
        {
            get => (Location)GetValue(LocationProperty);
            set => SetValue(LocationProperty, value);
        }

        /// <summary>
        /// What a tap on the marker does: raises MarkerClicked. A phone's stand-in calls this to tap
        /// the pin; the app itself never does. Returns whether a handler asked to hide the info
        /// window.
        /// </summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    /// <summary>The arguments of a tap on a pin.</summary>
    public class PinClickedEventArgs : EventArgs
    {
        /// <summary>Set by a handler that wants the pin's info window left closed.</summary>
        public bool HideInfoWindow { get; set; }
    }
}
