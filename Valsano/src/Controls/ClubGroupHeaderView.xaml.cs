namespace Valsano.Controls;

public partial class ClubGroupHeaderView : ContentView
{
    /// <summary>
    /// Heads one event's group of club results: the event's name, its runners and event number.
    /// </summary>
    public ClubGroupHeaderView()
    {
        InitializeComponent();
    }
}
