// Stand-in for the The49.Maui.BottomSheet package, which no registry serves.
// The builder extension that the app's start calls; there is no handler to register on this build.
using Microsoft.Maui.Hosting;

namespace The49.Maui.BottomSheet
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseBottomSheet(this MauiAppBuilder builder) => builder;
    }
}
