using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Valsano.Behaviours
{
    /// <summary>
    /// The tint colours of an image for each theme. On a phone, TintImageBehaviour.android.cs tints
    /// the native view; this build draws nothing, so the behaviour only holds the colours.
    /// </summary>
    public class TintImageBehaviour : Behavior<View>
    {
        public Color TintColourLight { get; set; }
        public Color TintColourDark { get; set; }
        /// <summary>
        /// Any theme other than Light, including Unspecified, selects TintColourDark.
        /// </summary>
        public Color TintColour => Application.Current?.RequestedTheme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? TintColourLight : TintColourDark;
    }
}
