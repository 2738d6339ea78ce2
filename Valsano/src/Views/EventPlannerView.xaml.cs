/*
 * Page whose constructor only loads the content defined in its XAML.
 */
namespace Valsano.Views;

public partial class EventPlannerView : ContentPage
{
	public EventPlannerView()
	{
		InitializeComponent();
	}
}
