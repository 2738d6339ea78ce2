/*
 * Bottom-sheet view model that opens an external web page in the system browser and can close
 * itself.
 */
using The49.Maui.BottomSheet;

namespace Valsano.ViewModels
{
    public class SponsorViewModel : BottomSheetViewModel
    {
        public Task OpenPatreon()
        {
            // The sheet closes before launching. The catch only covers exceptions thrown before
            // OpenAsync returns its task.
            Close();

            try
            {
                return Browser.OpenAsync("https://www.patreon.com/appcreator", BrowserLaunchMode.External);
            }
            catch
            {
                return Task.CompletedTask;
            }
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
