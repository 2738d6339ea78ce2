namespace Valsano.Views;

public partial class EventRecentView : Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// Layout and bindings live in the XAML; view model is EventRecentViewModel.
    /// </summary>
    public EventRecentView()
    {
        InitializeComponent();
    }
}
