/*
 * Code-behind for a MAUI content page whose constructor only loads its XAML-declared layout.
 */
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.ViewModels;
using Valsano.Models;

namespace Valsano.Views;

public partial class SpecialEventsView : ContentPage
{
	public SpecialEventsView()
	{
		InitializeComponent();
	}
}
