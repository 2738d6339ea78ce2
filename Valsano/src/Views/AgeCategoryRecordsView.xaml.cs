/*
 * Code-behind for a page whose content comes from XAML markup.
 */
namespace Valsano.Views;

public partial class AgeCategoryRecordsView : ContentPage
{
    public AgeCategoryRecordsView()
    {
        // Builds the controls declared in the paired XAML file.
        InitializeComponent();
    }
}
