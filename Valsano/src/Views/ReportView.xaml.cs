/*
 * MAUI page code-behind whose XAML markup is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ReportView : ContentPage
{
    public ReportView()
    {
        // Builds the XAML-declared controls before any of them are used.
        InitializeComponent();
    }
}
