/*
 * Code-behind for a MAUI page whose XAML is compiled at build time.
 */
namespace Valsano.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class EventClubFastestAthletesView : ContentPage {
	public EventClubFastestAthletesView ()
	{
		// Creates the XAML-declared controls, so it must run before they are used.
		InitializeComponent ();
	}
}
