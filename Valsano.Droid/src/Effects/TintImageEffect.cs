/*
 * Tints an image or a button's compound drawable with the colour held by the shared
 * TintImageEffect attached to the element. The SrcIn filter keeps the drawable's shape and alpha
 * but replaces its colours with the tint.
 */
using System.Linq;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using EffectValsano = Valsano.Effects.TintImageEffect;

namespace Valsano.Droid.Effects
{
    public class TintImageEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // The platform effect reads its colour from the matching shared effect instance in
                // the element's effect list.
                var effect = (EffectValsano)Element.Effects.FirstOrDefault(x => x is EffectValsano);
                if (effect is null)
                    return;

                if (Control is ImageView imageView)
                {
                    var porterDuffColorFilter = new PorterDuffColorFilter(effect.TintColour.ToAndroid(), PorterDuff.Mode.SrcIn);
                    imageView.SetColorFilter(porterDuffColorFilter);
                }

                if (Control is Button button)
                {
                    var porterDuffColorFilter = new PorterDuffColorFilter(effect.TintColour.ToAndroid(), PorterDuff.Mode.SrcIn);
                    // GetCompoundDrawables gives the left, top, right and bottom drawables in that
                    // order, so only the left one is tinted.
                    var cDrawables = button.GetCompoundDrawables();
                    if (cDrawables.Any())
                        cDrawables.First().SetColorFilter(porterDuffColorFilter);
                }
            }
            catch
            {
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
