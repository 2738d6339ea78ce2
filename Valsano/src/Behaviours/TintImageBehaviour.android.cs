/*
 * Tints a view's images on Android once, when the behaviour attaches, using the light or dark
 * colour picked from the app's theme at that moment. Image views are tinted directly, Material
 * buttons on their icon, and other buttons on each compound drawable. Only OnAttachedTo applies
 * the tint, so a later theme change does not re-tint an attached view.
 */
using Android.Widget;
using Google.Android.Material.Button;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;

namespace Valsano.Behaviours
{
    public class TintImageBehaviour : PlatformBehavior<View>
    {
        #region properties
        public Color TintColourLight { get; set; }
        public Color TintColourDark { get; set; }
        /// <summary>
        /// Any theme other than Light, including Unspecified, selects TintColourDark.
        /// </summary>
        public Color TintColour => Microsoft.Maui.Controls.Application.Current.RequestedTheme == Microsoft.Maui.ApplicationModel.AppTheme.Light ? TintColourLight : TintColourDark;
        #endregion
        #region methods
        protected override void OnAttachedTo(View bindable, Android.Views.View platformView)
        {
            base.OnAttachedTo(bindable, platformView);
            switch (platformView)
            {
                case ImageView imageView:
                    // SrcIn paints the tint only where the image has alpha, so its shape stays and
                    // its colour is replaced.
                    imageView.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(TintColour.ToPlatform(),
                        Android.Graphics.PorterDuff.Mode.SrcIn));
                    break;
                // MaterialButton derives from Button, so this case must come before the Button
                // case; a Material button with no icon falls through to it.
                case MaterialButton materialButton when materialButton.Icon is not null:
                {
                    materialButton.Icon.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(TintColour.ToPlatform(),
                        Android.Graphics.PorterDuff.Mode.SrcIn));

                    break;
                }
                case Android.Widget.Button textView:
                    // Empty drawable slots come back as null and are skipped.
                    foreach (var d in textView.GetCompoundDrawables().Where(d => d is not null))
                    {
                        d.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(TintColour.ToPlatform(),
                            Android.Graphics.PorterDuff.Mode.SrcIn));
                    }

                    break;
            }
        }
        #endregion
    }
}
