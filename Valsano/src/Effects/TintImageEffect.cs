/*
 * Routing effect carrying a tint colour chosen once at construction: black under the light theme,
 * white otherwise.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Effects
{
    public partial class TintImageEffect : RoutingEffect
    {
        public TintImageEffect() : base("FenbeDex.TintImageEffect")
        {
            TintColour = Application.Current.RequestedTheme == AppTheme.Light ? Colors.Black : Colors.White;
        }

        public Color TintColour { get; set; }
    }
}
