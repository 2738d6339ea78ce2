/*
 * Declares a content page whose constructor only builds its XAML-defined controls.
 */
namespace Valsano.Views;

public partial class ManageClubsView : ContentPage
{
	public ManageClubsView()
	{
		InitializeComponent();
    }
}
