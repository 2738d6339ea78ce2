/*
 * Page code-behind; its constructor loads the XAML layout and does nothing else.
 */
namespace Valsano.Views;

public partial class CustomChallengeTypeView : ContentPage
{
	public CustomChallengeTypeView()
	{
		InitializeComponent();
	}
}
