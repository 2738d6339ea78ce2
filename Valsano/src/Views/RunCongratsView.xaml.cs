/*
 * Code-behind for a compiled XAML content page whose constructor only builds the markup-defined
 * controls.
 */
using Valsano.Common;
using Valsano.ViewModels;

namespace Valsano.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class RunCongratsView : ContentPage
    {
        public RunCongratsView()
        {
            InitializeComponent();
        }
    }
}
