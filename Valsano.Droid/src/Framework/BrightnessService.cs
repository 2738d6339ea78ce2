/*
 * Sets the current activity window's brightness and returns the value it replaced.
 */
using Microsoft.Maui.Platform;
using Valsano.Framework;

// ReSharper disable once CheckNamespace
namespace Valsano.Droid.Framework;

public class BrightnessService : IBrightnessService
{
    /// <summary>
    /// Must be set before SetBrightness runs, because it is called outside the try block.
    /// </summary>
    internal static Func<Android.Content.Context> Context { get; set; }

    public float SetBrightness(float brightness)
    {
        var context = Context();

        try
        {
            var window = (context).GetActivity().Window;
            var layoutParams = new Android.Views.WindowManagerLayoutParams();

            var currentBrightness = window.Attributes.ScreenBrightness;
            // Copying first keeps the window's other attributes when the new object is assigned.
            layoutParams.CopyFrom(window.Attributes);
            layoutParams.ScreenBrightness = brightness;
            window.Attributes = layoutParams;

            return currentBrightness;
        }
        catch
        {
            // ignored
        }

        // Any failure returns 0 rather than the previous brightness.
        return default;
    }
}
