/*
 * Page whose Appearing handler moves input focus onto the ClubName control.
 */
namespace Valsano.Views;

public partial class FindClubView : ContentPage
{
    public FindClubView()
    {
        // Loads the XAML, which assigns ClubName before the handler can use it.
        InitializeComponent();
    }

    void ContentPage_Appearing(object sender, EventArgs e)
    {
        ClubName.Focus();
    }
}
