/*
 * Defines a MAUI page whose layout comes from its compiled XAML and whose constructor only loads
 * that layout; compiler warnings are disabled for the whole file.
 */
#pragma warning disable
using Caliburn.Micro.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.Common;
using Valsano.Controls;
using Valsano.ViewModels;
using Grid = Microsoft.Maui.Controls.Grid;
using VerticalStackLayout = Microsoft.Maui.Controls.VerticalStackLayout;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VolunteerRolesView : global::Microsoft.Maui.Controls.ContentPage
{
	public VolunteerRolesView()
	{
		// Builds the controls declared in the XAML, so named elements stay null until this runs.
		InitializeComponent();
	}
}
