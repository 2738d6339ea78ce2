/*
 * Page code-behind whose constructor only loads its XAML-declared layout.
 */
namespace Valsano.Views;

public partial class ResultSummaryView : ContentPage
{
	public ResultSummaryView()
	{
		// XAML-named controls exist only after this call.
		InitializeComponent();
	}
}
