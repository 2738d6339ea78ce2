/*
 * Code-behind for a XAML page compiled at build time; construction only builds its markup's
 * controls.
 */
namespace Valsano.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EventDetailedStatisticsView : ContentPage
{
	public EventDetailedStatisticsView()
	{
		// Named elements from the XAML are unset until this call runs.
		InitializeComponent();
	}
}
