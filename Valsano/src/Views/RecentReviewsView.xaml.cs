/*
 * A XAML content page whose constructor only builds its markup-defined layout.
 */
namespace Valsano.Views;

public partial class RecentReviewsView : ContentPage
{
    public RecentReviewsView()
    {
        InitializeComponent();
    }
}
