/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ManageFriendsView : ContentPage
{
    public ManageFriendsView()
    {
        // Builds the controls declared in XAML; named elements are null before this call.
        InitializeComponent();
    }
}
