/*
 * Flyout page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomeView : FlyoutPage
{
    public HomeView()
    {
        // Creates the XAML-defined controls before any of them are used.
        InitializeComponent();
    }
}
