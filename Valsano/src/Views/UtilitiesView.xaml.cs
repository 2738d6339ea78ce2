/*
 * Page whose constructor only loads its layout from XAML compiled at build time.
 */
namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UtilitiesView : ContentPage
{
	public UtilitiesView()
	{
		InitializeComponent();
	}
}
