/*
 * Code-behind for a XAML content page whose constructor only builds the controls declared in its
 * markup.
 */
namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NENDYView : ContentPage
{
	public NENDYView()
	{
		InitializeComponent();
	}
}
