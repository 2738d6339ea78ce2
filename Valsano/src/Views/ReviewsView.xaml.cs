/*
 * Code-behind for a MAUI page whose layout comes from XAML compiled at build time.
 */
using Valsano.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Valsano.Common;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ReviewsView : ContentPage
{
	public ReviewsView()
	{
		// Must run first, since XAML-named elements stay unset until this call builds them.
		InitializeComponent();
	}
}
