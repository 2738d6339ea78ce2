/*
 * Code-behind for a MAUI page compiled from XAML; its constructor builds the declared UI.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JoinLeagueView : ContentPage
    {
        public JoinLeagueView()
        {
            // Creates the XAML-declared controls; they are unavailable before this call.
            InitializeComponent();
        }
    }

}
