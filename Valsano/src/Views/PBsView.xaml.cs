/*
 * A MAUI content page whose layout comes from its XAML markup, compiled at build time.
 */
namespace Valsano.Views;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class PBsView : global::Microsoft.Maui.Controls.ContentPage
{

	public PBsView()
	{
		// Builds the page's controls from the markup; they don't exist until this runs.
		InitializeComponent();
	}
}
