/*
 * A MAUI page whose constructor only loads its compiled XAML layout.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MeView : ContentPage
{
	public MeView()
	{
		// Builds the controls declared in the XAML; named elements exist only after this call.
		InitializeComponent();
	}
}
