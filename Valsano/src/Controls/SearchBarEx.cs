using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Valsano.Controls
{
    public class SearchBarEx : SearchBar
    {
        /// <summary>
        /// The base call runs first, so the bar is shown before the delay and the focus request.
        /// </summary>
        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsVisible) && IsVisible)
            {
                // The short delay lets the bar finish showing before focus is requested, which
                // opens the keyboard.
                await Task.Delay(10);
                Focus();
            }
        }
    }
}
