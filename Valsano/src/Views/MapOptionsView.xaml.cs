/*
 * A MAUI page whose constructor only loads its compiled XAML layout.
 */
using Caliburn.Micro.Maui;
using Valsano.Common;
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MapOptionsView : ContentPage
{
    public MapOptionsView()
    {
        // Creates the controls declared in the XAML; without this call the page shows nothing.
        InitializeComponent();
    }
}
