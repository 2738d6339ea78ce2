using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Views
{
    /// <summary>
    /// Represents the main menu view
    /// </summary>
    public partial class MainMenuView : ContentPage
    {

        /// <summary>
        /// Markup sets x:DataType, so bindings are compiled against the view model and item types.
        /// </summary>
        public MainMenuView()
        {
            // Must run before any element or binding in the markup can be used.
            InitializeComponent();
        }

    }
}
