/*
 * Hosts a compiled-XAML MAUI view whose constructor only loads its declared layout.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CompareRecentView : ContentView
{
    public CompareRecentView()
    {
        InitializeComponent();
    }
}
