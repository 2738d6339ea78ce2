// Stand-in for Microsoft.Maui.Controls.Maps, which no registry serves: the builder call that turns
// maps on. With nothing drawn there are no map handlers to register, so it only hands the builder back.
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls.Hosting
{
    public static class MapsHostBuilderExtensions
    {
        /// <summary>Lets MauiProgram call <c>builder.UseMauiMaps()</c>; it changes nothing.</summary>
        public static MauiAppBuilder UseMauiMaps(this MauiAppBuilder builder) => builder;
    }
}
