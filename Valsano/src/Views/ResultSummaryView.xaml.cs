/*
 * Page backed by XAML markup, with no logic beyond building it.
 */
namespace Valsano.Views;

public partial class ResultSummaryView : ContentPage
{
    public ResultSummaryView()
    {
        // Loads the XAML layout; named elements stay null until this runs.
        InitializeComponent();
    }
}
