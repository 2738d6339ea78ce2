/*
 * Page whose constructor only builds the layout declared in its XAML.
 */
namespace Valsano.Views;

public partial class CustomChallengeHelpView : ContentPage
{
	public CustomChallengeHelpView()
	{
		InitializeComponent();
	}
}
