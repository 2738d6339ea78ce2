/*
 * Code-behind for a XAML page; the constructor only builds the controls declared in markup.
 */
using The49.Maui.BottomSheet;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchValsanosView : ContentPage
{
    public SearchValsanosView()
    {
        // Creates the controls declared in XAML; named elements are null before this call.
        InitializeComponent();
    }
}
