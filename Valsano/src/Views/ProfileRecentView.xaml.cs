/*
 * A MAUI content view whose constructor builds its XAML-declared layout.
 */
namespace Valsano.Views;

public partial class ProfileRecentView : Microsoft.Maui.Controls.ContentView
{
    public ProfileRecentView()
    {
        // Named XAML elements exist only after this call.
        InitializeComponent();
    }
}
