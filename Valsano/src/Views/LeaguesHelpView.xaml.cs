/*
 * Page whose constructor only loads its XAML layout, which is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LeaguesHelpView : ContentPage
{
    public LeaguesHelpView()
    {
        InitializeComponent();
    }
}
