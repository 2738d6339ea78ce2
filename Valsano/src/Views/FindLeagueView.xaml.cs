/*
 * Code-behind for a compiled-XAML view; its constructor only builds the UI from markup.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using Valsano.Converters;
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FindLeagueView
{
    public FindLeagueView()
    {
        // Must run before any named control from the markup is used.
        InitializeComponent();
    }
}
