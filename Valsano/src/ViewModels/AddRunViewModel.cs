/*
 * Add Run screen whose two actions each open a fixed profile page in the system-preferred browser.
 * Its display name comes from the Name constant and does not change. Each method awaits only the
 * browser launch.
 */
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Framework;
using Valsano.Messages;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Valsano.ViewModels
{
    public class AddRunViewModel : Screen
    {
        public const string Name = "Add Run";
        public const string Icon = "add_white.png";

        public AddRunViewModel()
        {
            DisplayName = Name;
        }

        public async Task AddNotValsano()
        {
            await Browser.OpenAsync("https://www.valsano.com/profile/notvalsano", BrowserLaunchMode.SystemPreferred);
        }

        public async Task AddFreedomRun()
        {
            await Browser.OpenAsync("https://www.valsano.com/profile/freedom", BrowserLaunchMode.SystemPreferred);
        }
    }
}
