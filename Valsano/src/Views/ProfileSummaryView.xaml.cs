/*
 * A MAUI content view whose constructor builds its controls from the paired XAML, compiled ahead
 * of time; file-wide warnings are suppressed.
 */
#pragma warning disable

namespace Valsano.Views
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views/ProfileSummaryView.xaml")]
	public partial class ProfileSummaryView : global::Microsoft.Maui.Controls.ContentView
	{
		public ProfileSummaryView()
		{
			// Named elements from the XAML stay null until this runs, so code that uses them must
			// come after it.
			InitializeComponent();
		}
	}
}
