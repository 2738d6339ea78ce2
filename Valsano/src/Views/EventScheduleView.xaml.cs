/*
 * A MAUI page whose layout comes entirely from its XAML, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EventScheduleView : ContentPage
{
    public EventScheduleView()
    {
        // Builds the XAML-declared controls, so named elements exist only after this call.
        InitializeComponent();
    }
}
