/*
 * Builds the settings page from its markup, then binds it to the injected view model.
 */
using Valsano.ViewModels;
using Caliburn.Micro.Maui;

namespace Valsano.Views;

public partial class SettingsView : ContentPage
{
	public SettingsView(SettingsViewModel viewModel)
	{
		InitializeComponent();

		BindingContext = viewModel;
	}
}
