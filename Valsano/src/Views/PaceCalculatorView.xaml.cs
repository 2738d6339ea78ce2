/*
 * Page whose constructor only loads its XAML layout, compiled at build time.
 */
namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaceCalculatorView : ContentPage
{
	public PaceCalculatorView()
	{
		InitializeComponent();
	}
}
