/*
 * Code-behind for a MAUI page whose content is defined in its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Views;

public partial class ManageAccountView : ContentPage
{
    public ManageAccountView()
    {
        // Builds the XAML-declared controls, so it must run before they are used.
        InitializeComponent();
    }
}
