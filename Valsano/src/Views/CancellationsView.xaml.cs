/*
 * Code-behind for a page whose constructor loads its XAML-defined layout.
 */
namespace Valsano.Views;

public partial class CancellationsView : ContentPage
{
	public CancellationsView()
	{
		InitializeComponent();
	}
}
