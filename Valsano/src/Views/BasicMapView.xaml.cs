namespace Valsano.Views;

public partial class BasicMapView : ContentPage
{
	public BasicMapView()
	{
		// Loads the XAML, which declares the map, its pins and the filter and search controls.
		InitializeComponent();
	}
}
