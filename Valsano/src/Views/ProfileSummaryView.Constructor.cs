/*
 * Constructs the profile summary content view by building its declared controls through the
 * generated InitializeComponent.
 */
using Caliburn.Micro.Maui;
using UIMauiControlsImage = Microsoft.Maui.Controls.Image;

namespace Valsano.Views;

public partial class ProfileSummaryView : ContentView
{
	public ProfileSummaryView()
	{
		InitializeComponent();
	}
}
