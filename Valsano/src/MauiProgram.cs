/*
 * Builds the app host with App as its root, then registers the Community Toolkit, bottom sheet and
 * map services before calling Build.
 */
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using The49.Maui.BottomSheet;

namespace Valsano;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseBottomSheet()
            .UseMauiMaps();

        return builder.Build();
    }
}
