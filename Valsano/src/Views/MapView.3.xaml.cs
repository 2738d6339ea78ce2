/*
 * Code-behind for a map page. It attaches a new MapViewModel and restores the stored map type. It
 * keeps the header padding and results list clear of the iOS top window inset and the filter bar,
 * and routes pin clicks by each pin's binding context.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using Valsano.Common;
using Valsano.Services.Helpers;
using Valsano.Themes;
using Valsano.ViewModels;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentPage
    {
        public MapView()
        {
            InitializeComponent();
            BindingContext = new MapViewModel();

            // The map type is stored as an int preference, and Hybrid applies when nothing is
            // stored.
            map.MapType = (MapType)Preferences.Default.Get(MapViewModel.PREF_MAP_TYPE, (int)MapType.Hybrid);
        }

        private void ContentPage_SizeChanged(object sender, EventArgs e)
        {
            if (sender is Grid view)
            {
                Thickness padding = view.Padding;

                // On iOS the top padding is at least 24, even when the inset is smaller or Window
                // is null; other platforms get 0.
                view.Padding = new Thickness(
                    padding.Left,
                    OperatingSystem.IsIOS() ? Math.Max(24, Window?.SafeAreaInsets.Top ?? 0) : 0,
                    padding.Right,
                    padding.Bottom);

                // For example, an iOS top inset of 47 gives a top margin of 119, and the bottom
                // margin leaves room for the filter border's height plus 16.
                cvResults.Margin = new Thickness(16, (OperatingSystem.IsIOS() ? Window?.SafeAreaInsets.Top ?? 0 : 0) + 72, 16, bdFilter.Height + 16);
            }
        }

        private void map_Pinned(object sender, Microsoft.Maui.Controls.Maps.PinClickedEventArgs e)
        {
            Pin pin = (Pin)sender;

            // A ValsanoLocation pin opens its page, a string-bound pin goes to UriHelper.OpenMap,
            // and any other context does nothing.
            if (pin.BindingContext is ValsanoLocation park)
            {
                Shell.Current.Navigation.PushAsync(new ValsanoPage(park));
            } else if (pin.BindingContext is string text)
            {
                UriHelper.OpenMap(text, true);
            }
        }

        private void cvResults_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
        }
    }
}
