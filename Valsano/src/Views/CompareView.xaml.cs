/*
 * Code-behind for a tabbed page whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CompareView : global::Valsano.Controls.TabbedPageEx
{
    public CompareView()
    {
        // Loads the elements declared in the matching XAML markup.
        InitializeComponent();
    }
}
