/*
 * Builds the page from its XAML; ContentPage_Appearing puts keyboard focus on Username.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class AuthView
{
	public AuthView()
	{
		InitializeComponent();
	}

    private void ContentPage_Appearing(object sender, EventArgs e)
    {
        Username.Focus();
    }
}
