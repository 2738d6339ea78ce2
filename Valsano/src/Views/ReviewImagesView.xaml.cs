/*
 * MAUI page code-behind; its XAML layout is compiled at build time.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewImagesView : ContentPage
	{
		public ReviewImagesView()
		{
			// Builds the page's XAML-defined controls.
			InitializeComponent();
		}
	}
}
