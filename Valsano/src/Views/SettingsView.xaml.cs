/*
 * Backs a MAUI settings page whose XAML is compiled at build time.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsView : ContentPage
{
	public SettingsView()
	{
		// Builds the XAML-declared controls, which cannot be used before this call.
		InitializeComponent();
	}
}
