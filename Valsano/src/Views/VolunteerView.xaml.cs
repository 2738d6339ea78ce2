/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VolunteerView : Microsoft.Maui.Controls.ContentPage
{
    public VolunteerView()
    {
        // Builds the XAML-defined controls, so named elements exist only after this call.
        InitializeComponent();
    }
}
