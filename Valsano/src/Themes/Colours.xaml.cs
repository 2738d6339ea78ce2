using Microsoft.Maui.Controls;

namespace Valsano.Themes;

/// <summary>
/// The dictionary of Colours.xaml, which the views built in code merge by its type.
/// </summary>
public partial class ColoursDictionary : ResourceDictionary
{
    public ColoursDictionary()
    {
        InitializeComponent();
    }
}
