/*
 * A map pin that holds a MAUI position, its labels, an icon type and the app's location data. A
 * click runs the async callback given to the constructor.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Valsano.Common;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.Models
{
    public class MapPin
    {
        public Location Position { get; set; }
        public string Label { get; set; }
        public string ShortName { get; set; }
        public Valsano.Common.PinIconType IconType { get; set; }
        public ValsanoLocation Location { get; set; }
        public ICommand ClickedCommand { get; set; }

        public MapPin(Func<MapPin, Task> clicked)
        {
            // The command passes the pin itself to the callback, so one handler can serve every
            // pin.
            ClickedCommand = new Command(async () =>
            {
                await clicked.Invoke(this);
            });
        }
    }
}
