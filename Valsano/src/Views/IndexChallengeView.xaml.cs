/*
 * Page whose constructor does nothing beyond loading the controls declared in XAML.
 */
namespace Valsano.Views;

public partial class IndexChallengeView : ContentPage
{
	public IndexChallengeView()
	{
		InitializeComponent();
	}
}
