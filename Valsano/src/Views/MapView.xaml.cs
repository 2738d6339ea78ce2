/*
 * Code-behind for a MAUI page whose controls are declared in XAML compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentPage
    {
        public MapView()
        {
            // Creates the XAML-declared controls, which only exist after this call returns.
            InitializeComponent();
        }

    }
}
