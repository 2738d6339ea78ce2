/*
 * Code-behind for a page that only loads its XAML-defined components.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Valsano.Common;
using Valsano.Controls;
using Valsano.ViewModels;

namespace Valsano;

public partial class Profile : ContentPage
{
	public Profile()
	{
		InitializeComponent();
	}
}
