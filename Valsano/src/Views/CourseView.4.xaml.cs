/*
 * Page whose XAML bindings resolve against the constructor-supplied course view model.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class CourseView : ContentPage
{
	public CourseView(CourseViewModel vm)
	{
		InitializeComponent();

		this.BindingContext = vm;
	}
}
