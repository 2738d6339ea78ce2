// The phone's stand-in: starts the app as a phone does, by building the MauiApp, creating the
// App's window and telling the window that it was created.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;

namespace Valsano.Host;

public static class Phone
{
    public static Window Start(string dataFolder, string rawAssetsFolder, Location position)
    {
        DeviceServices.Install(dataFolder, rawAssetsFolder, position);

        var mauiApp = MauiProgram.CreateMauiApp();
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        Platform.Register(App.Container);
        var window = (Window)application.CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
        ((IWindow)window).Created();

        return window;
    }
}
