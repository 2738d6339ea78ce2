/*
 * Hides the text labels of a bottom tab bar so only icons show. It works only when the container's
 * first child is a ViewGroup whose second child is a BottomNavigationView.
 */
using Android.Views;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Platform.Android;
using NavigationBarView = Google.Android.Material.Navigation.NavigationBarView;

namespace Valsano.Droid.Effects
{
    public class TabNoLabelEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // If either expected view is not at its position, the effect quietly does nothing.
            if (Container.GetChildAt(0) is not ViewGroup bottomBar)
                return;

            if (bottomBar.GetChildAt(1) is not BottomNavigationView bottomView)
                return;

            ((NavigationBarView)bottomView).LabelVisibilityMode = LabelVisibilityMode.LabelVisibilityUnlabeled;
        }

        /// <summary>
        /// Nothing is restored here, so the labels stay hidden after detach.
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}
