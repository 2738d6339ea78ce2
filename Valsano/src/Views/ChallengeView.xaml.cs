/*
 * Page code-behind that only builds its XAML-declared layout when constructed.
 */
namespace Valsano.Views;

public partial class ChallengeView : ContentPage
{
	public ChallengeView()
	{
		InitializeComponent();
	}
}
