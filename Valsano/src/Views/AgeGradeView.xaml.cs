/*
 * Code-behind for a MAUI content page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgeGradeView : ContentPage
    {
        public AgeGradeView()
        {
            // Builds the XAML-declared controls, which must exist before any are used.
            InitializeComponent();
        }
    }
}
