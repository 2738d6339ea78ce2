namespace Valsano.Controls;

public partial class ClubGroupFooterView : ContentView
{
    /// <summary>
    /// Closes one event's group of club results with a separator.
    /// </summary>
    public ClubGroupFooterView()
    {
        InitializeComponent();
    }
}
