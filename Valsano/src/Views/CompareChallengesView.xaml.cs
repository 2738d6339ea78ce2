/*
 * Code-behind for a content view whose constructor only loads its XAML-defined layout.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class CompareChallengesView : ContentView
{
    public CompareChallengesView()
    {
        InitializeComponent();
    }
}
