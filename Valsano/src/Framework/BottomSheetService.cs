/*
 * Opens a bottom sheet for a given view-model type. It finds the matching view, gets the view
 * model from the IoC container and binds the two together, then marks the sheet open.
 */
using Caliburn.Micro;
using Caliburn.Micro.Maui;
using Valsano.ViewModels;

namespace Valsano.Framework
{
    public class BottomSheetService : IBottomSheetService
    {
        public BottomSheetViewModel Show<T>()where T : BottomSheetViewModel
        {
            // The view is located and bound before IsOpen is set, so that whatever reacts to the
            // open flag finds the view already wired up.
            var content = ViewLocator.LocateForModelType(typeof(T), null, null);
            var viewModel = IoC.GetInstance(typeof(T), null);
            ViewModelBinder.Bind(viewModel, content, null);

            (viewModel as BottomSheetViewModel).IsOpen = true;
            
            return viewModel as BottomSheetViewModel;
        }
    }
}
