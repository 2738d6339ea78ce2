// Stand-in for the CommunityToolkit.Maui package, which no registry serves.
// The builder extension that the app's start calls; there is nothing to register on this build.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
