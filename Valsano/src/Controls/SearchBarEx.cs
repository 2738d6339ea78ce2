using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Valsano.Controls
{
    public class SearchBarEx : SearchBar
    {
        /// <summary>
        /// This is async void, so the base call runs only after the delay when the bar becomes
        /// visible. Other properties go straight through.
        /// </summary>
        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == nameof(IsVisible) && IsVisible)
            {
                // The short delay lets the bar finish showing before focus is requested, which
                // opens the keyboard.
                await Task.Delay(10);
                Focus();
            }

            base.OnPropertyChanged(propertyName);
        }
    }
}
