/*
 * Focuses the BarcodeOrName entry the first time the page appears; later appearances leave focus
 * unchanged.
 */
using Valsano.ViewModels;

namespace Valsano.Views;

public partial class UsersView : ContentPage
{
	private bool _showKeyboard = true;

    public UsersView()
	{
        InitializeComponent();
    }

    private void ContentPage_Appearing(object sender, EventArgs e)
    {
        if (_showKeyboard)
        {
            BarcodeOrName.Focus();
            // Clearing the flag stops every later Appearing event from stealing focus back to this
            // entry.
            _showKeyboard = false;
        }
    }
}
