/*
 * Code-behind for a content page with compiled XAML; it loads its markup and marks drop events as
 * handled.
 */
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;
using Valsano.Converters;
using Valsano.Controls;
using Valsano.Common;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CustomChallengeItemsView : ContentPage
{
    public CustomChallengeItemsView()
    {
        InitializeComponent();
    }

    private void DropGestureRecognizer_Drop(object sender, DropEventArgs e)
    {
        // Marking the drop handled stops MAUI from running its own default drop processing.
        e.Handled = true;
    }
}
