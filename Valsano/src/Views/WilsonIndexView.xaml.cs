/*
 * MAUI page whose constructor only builds its XAML-declared layout.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class WilsonIndexView : ContentPage
{
	public WilsonIndexView()
	{
		// Named XAML controls stay unset until this runs.
		InitializeComponent();
	}
}
