/*
 * Code-behind for a BottomSheetEx whose layout comes from XAML compiled at build time.
 */
using Valsano.Controls;

namespace Valsano.Views;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class DatePickerView : BottomSheetEx
{
	public DatePickerView()
	{
		// Builds the XAML-defined content; named elements are unset until this runs.
		InitializeComponent();
	}
}
