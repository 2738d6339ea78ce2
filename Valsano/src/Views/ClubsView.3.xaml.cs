/*
 * Code-behind page whose constructor only loads its XAML-declared layout.
 */
using Valsano.ViewModels;

namespace Valsano.Views
{
    public partial class ClubsView : ContentPage
    {
        public ClubsView()
        {
            InitializeComponent();
        }
    }
}
