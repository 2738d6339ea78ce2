/*
 * Routing effect that the platform resolves under its registered effect name.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Effects
{
    public class TabNoLabelEffect : RoutingEffect
    {
        public TabNoLabelEffect() : base("FenbeDex.TabNoLabelEffect")
        {
        }
    }
}
