// The phone's stand-in: starts the app and shows its screens as text.
using Microsoft.Maui.Devices.Sensors;
using Valsano.Host;

var root = AppContext.BaseDirectory;
var window = Phone.Start(Path.Combine(root, "data"), Path.Combine(root, "Raw"), new Location(51.41, -0.34));
Console.WriteLine(window.Page?.GetType().Name);
