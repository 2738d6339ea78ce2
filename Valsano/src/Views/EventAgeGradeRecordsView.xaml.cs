/*
 * Code-behind for a page whose layout is defined in XAML.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class EventAgeGradeRecordsView : ContentPage
{
	public EventAgeGradeRecordsView()
	{
		// Builds the XAML-defined layout; named elements stay null until then.
		InitializeComponent();
	}
}
