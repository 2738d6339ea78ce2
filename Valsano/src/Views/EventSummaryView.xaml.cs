/*
 * Code-behind for a MAUI content view whose layout comes from XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Views;

public partial class EventSummaryView : ContentView
{
    public EventSummaryView()
    {
        // Loads the XAML layout; named elements exist only after this call.
        this.InitializeComponent();
    }
}
