/*
 * Defines a page whose only behavior is loading its XAML-declared layout.
 */
namespace Valsano.Views;

public partial class FinishPositionsView : ContentPage
{
	public FinishPositionsView()
	{
        InitializeComponent();
	}
}
