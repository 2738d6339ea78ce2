/*
 * A Border subclass whose content and styling come entirely from its XAML.
 */
namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BorderView : Border
{
    public BorderView()
    {
        InitializeComponent();
    }
}
