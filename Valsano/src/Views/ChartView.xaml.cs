/*
 * Code-behind for a XAML page; its constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartView : ContentPage
    {
		public ChartView()
		{
			InitializeComponent();
		}
    }
}
