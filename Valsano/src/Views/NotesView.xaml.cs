/*
 * Page whose layout is defined in its XAML partial class.
 */
using Valsano.Controls;

namespace Valsano.Views;

public partial class NotesView : ContentPage
{
    public NotesView()
    {
        // Builds the XAML-declared controls; must run before touching them.
        InitializeComponent();
    }
}
