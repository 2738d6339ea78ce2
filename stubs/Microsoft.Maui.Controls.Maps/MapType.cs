// Stand-in for the Microsoft.Maui.Maps types of Microsoft.Maui.Controls.Maps, which no registry
// serves: the kind of map a Map shows.
namespace Microsoft.Maui.Maps
{
    /// <summary>
    /// The map's style. The app restores a saved value and falls back to Hybrid (MapView.3.xaml.cs).
    /// </summary>
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
