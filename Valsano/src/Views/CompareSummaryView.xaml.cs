/*
 * Code-behind for a MAUI content view; construction loads its XAML layout.
 */
using Valsano.Converters;
using Valsano.ViewModels;
using Caliburn.Micro.Maui;
namespace Valsano.Views;

public partial class CompareSummaryView : ContentView
{
	public CompareSummaryView()
	{
		InitializeComponent();
	}
}
