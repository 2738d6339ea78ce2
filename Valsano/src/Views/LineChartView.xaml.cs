/*
 * MAUI content page whose layout comes from its compiled XAML markup.
 */
namespace Valsano.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LineChartView : ContentPage
{
	public LineChartView()
	{
		// Loads the XAML-declared controls; without this call the page stays empty.
		this.InitializeComponent();
	}
}
