/*
 * Holds a central colour palette: fixed hex colours plus label colours chosen from them by the
 * current requested app theme. The theme-dependent properties read Application.Current on each
 * access, so they reflect the theme at the time of the call. Any theme other than Light gets the
 * dark-mode value.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Valsano.Themes
{
    public static class Colours
    {
        public static readonly Color ColourPrimary = Color.FromArgb("5f50e1");
        public static readonly Color ColourPrimaryDarkMode = Color.FromArgb("a096ee");
        public static readonly Color Black = Color.FromArgb("222222");
        public static readonly Color White = Color.FromArgb("ffffff");

        public static readonly Color GreyLightMode = Color.FromArgb("999999");
        public static readonly Color GreyDarkMode = Color.FromArgb("b8b8b8");

        public static Color BlackLabelColour => Application.Current.RequestedTheme == AppTheme.Light ? Black : White;
        public static Color GreyLabelColour => Application.Current.RequestedTheme == AppTheme.Light ? GreyLightMode : GreyDarkMode;
        public static Color ColourPrimaryLabelColour => Application.Current.RequestedTheme == AppTheme.Light ? ColourPrimary : ColourPrimaryDarkMode;
    }
}
