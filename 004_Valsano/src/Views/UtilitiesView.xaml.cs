namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UtilitiesView : ContentPage
{
	/// <summary>
	/// Code-behind only loads the XAML; each button calls an action of UtilitiesViewModel.
	/// </summary>
	public UtilitiesView()
	{
		InitializeComponent();
	}
}
