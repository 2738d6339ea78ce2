/*
 * Code-behind for a XAML view whose constructor only loads its markup.
 */
namespace Valsano.Views;

public partial class CustomChallengeOptionsView
{
    public CustomChallengeOptionsView()
    {
        InitializeComponent();
    }
}
