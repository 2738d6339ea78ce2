/*
 * Defines a page with XAML compiled at build time; its constructor only loads that markup.
 */
using Valsano.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BarcodeView : ContentPage
{
    public BarcodeView()
    {
        // Builds the controls declared in the page's XAML; without this call the page shows
        // nothing.
        InitializeComponent();
    }
}
