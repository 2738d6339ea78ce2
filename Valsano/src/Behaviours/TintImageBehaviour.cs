namespace Valsano.Behaviours
{
    /// <summary>
    /// Holds the tint for an image in light and dark themes. The Android form of this behaviour
    /// (TintImageBehaviour.android.cs) tints the native view; on a build without a platform there is
    /// nothing to tint, so this one only keeps the colours.
    /// </summary>
    public class TintImageBehaviour : Behavior<View>
    {
        public Color TintColourLight { get; set; }
        public Color TintColourDark { get; set; }

        /// <summary>
        /// Any theme other than Light, including Unspecified, selects TintColourDark.
        /// </summary>
        public Color TintColour => Application.Current?.RequestedTheme == AppTheme.Light ? TintColourLight : TintColourDark;
    }
}
