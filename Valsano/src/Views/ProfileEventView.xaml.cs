/*
 * Code-behind for a MAUI content view whose constructor builds its XAML layout.
 */
using Caliburn.Micro.Maui;
using Valsano.Common;
using Valsano.Converters;
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class ProfileEventView : ContentView
{	
	public ProfileEventView()
	{
		InitializeComponent();
	}
}
