/*
 * Code-behind for a MAUI page whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsView : ContentPage
    {
        public FriendsView()
        {
            // Creates the XAML-declared controls; they don't exist before this.
            InitializeComponent();
        }
    }
}
