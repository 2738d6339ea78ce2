/*
 * Page whose constructor builds its UI from the XAML markup, compiled ahead of time.
 */
namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AboutView : ContentPage
{
	public AboutView()
	{
		InitializeComponent();
	}
}
