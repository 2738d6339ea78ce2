/*
 * Content page whose constructor only builds its XAML-declared layout.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class LeaguesView : ContentPage
{
	public LeaguesView()
	{
		InitializeComponent();
	}
}
