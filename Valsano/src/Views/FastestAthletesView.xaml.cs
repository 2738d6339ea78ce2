/*
 * A MAUI page whose constructor builds its content from compiled XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]  
public partial class FastestAthletesView : ContentPage
{
	public FastestAthletesView()
	{
		// Creates the XAML-declared controls; none exist before this call.
		InitializeComponent();
	}
}
