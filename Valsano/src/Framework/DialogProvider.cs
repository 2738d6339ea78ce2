/*
 * Shows alerts, action sheets and text prompts by passing each call to the display methods of the
 * application's current main page. Every method returns the page's task, so the caller awaits
 * whatever the user chooses. A main page must exist before any of these methods is called. The
 * app's own Keyboard values are mapped onto MAUI keyboards only inside the prompt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Valsano.Core.Framework;
using Valsano.Common;
using Keyboard = Valsano.Common.Keyboard;

namespace Valsano.Framework
{
    public class DialogProvider : IDialogProvider
    {
        public Task ShowAlert(string title, string message, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// MAUI's DisplayAlert takes the accept button before the cancel button, so ok goes third.
        /// The result is true when the user taps ok.
        /// </summary>
        public Task<bool> ShowAlert(string title, string message, string cancel, string ok)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, ok, cancel);
        }

        /// <summary>
        /// Resolves to the text of the chosen item. On iOS a "Cancel" button is added to the sheet,
        /// while on other platforms no cancel button is passed.
        /// </summary>
        public Task<string> ShowAlert(string title, IEnumerable<string> items)
        {
            return DeviceInfo.Platform == DevicePlatform.iOS
                ? Application.Current.MainPage.DisplayActionSheet(title, "Cancel", null, items.ToArray())
                : Application.Current.MainPage.DisplayActionSheet(title, null, null, items.ToArray());
        }

        public Task<string> ShowPrompt(string title, string message, string cancel, string ok, string placeholder, int maxLength, Keyboard keyboard, string initialValue)
        {
            // Numeric maps to the numeric keyboard and Text to the text keyboard. Any other value
            // falls back to the default keyboard.
            var keyboardType = keyboard == Keyboard.Numeric ? Microsoft.Maui.Keyboard.Numeric : keyboard == Keyboard.Text ? Microsoft.Maui.Keyboard.Text : Microsoft.Maui.Keyboard.Default;
            return Application.Current.MainPage.DisplayPromptAsync(title, message, ok, cancel, placeholder, maxLength, keyboardType, initialValue);
        }
    }
}
