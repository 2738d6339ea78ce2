/*
 * MAUI page whose content is built from its XAML at construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EventHistoryView : ContentPage
{
	public EventHistoryView()
	{
		// Controls declared in the page's XAML exist only after this call.
		InitializeComponent();
	}
}
