/*
 * Shows a brief snackbar message, red for errors and the app's primary colour otherwise. Any
 * failure to show it is reported to App Center crash tracking instead of being thrown.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Valsano.Core.Framework;
using Valsano.Themes;

namespace Valsano.Framework
{
    public class ToastProvider : IToastProvider
    {
        public void Show(string text, bool isError = true)
        {
            try
            {
                var options = new SnackbarOptions()
                {
                    BackgroundColor = isError ? Colors.Red : Colours.ColourPrimary,
                    TextColor = Colors.White
                };


                // The snackbar stays visible for three seconds and has an empty action button
                // text.
                var snackbar = Snackbar.Make(text, actionButtonText: string.Empty, duration: TimeSpan.FromSeconds(3), visualOptions: options);
                snackbar.Show();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
