/*
 * Code-behind for a content view that only loads its XAML layout.
 */
namespace Valsano.Controls;

public partial class HorizontalSeparator : ContentView
{
    public HorizontalSeparator()
    {
        InitializeComponent();
    }
}
