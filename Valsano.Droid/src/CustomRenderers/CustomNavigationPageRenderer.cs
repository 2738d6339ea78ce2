/*
 * Sets the accessibility description of the toolbar's navigation button to "Back" whenever the
 * renderer gets a page. It relies on the context being an Activity whose layout holds a Toolbar
 * with the action_bar id.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms.Platform.Android;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Valsano.Droid.CustomRenderers
{
    public class CustomNavigationPageRenderer : PageRenderer
    {
        private readonly Context _context;

        public CustomNavigationPageRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            base.OnElementChanged(e);

            // The cast throws if the renderer is built with a context that is not an Activity.
            Android.App.Activity activity = (Android.App.Activity)_context;
            var toolbar = activity.FindViewById<Toolbar>(Resource.Id.action_bar);
            toolbar.NavigationContentDescription = "Back";
        }
    }
}
