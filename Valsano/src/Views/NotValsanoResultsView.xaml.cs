using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotValsanoResultsView : ContentPage
    {
        /// <summary>
        /// Page for one date's results; all bindings are compiled against
        /// NotValsanoResultsViewModel.
        /// </summary>
        public NotValsanoResultsView()
        {
            // Must run first; it builds the XAML tree and its bindings.
            InitializeComponent();
        }
    }
}
