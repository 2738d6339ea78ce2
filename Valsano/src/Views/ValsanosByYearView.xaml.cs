/*
 * A MAUI page whose constructor only builds its XAML-defined controls.
 */
using Caliburn.Micro.Maui;
using Valsano.Common;
using Valsano.Models;
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class ValsanosByYearView : ContentPage
{
	public ValsanosByYearView()
	{
		InitializeComponent();
	}
}
