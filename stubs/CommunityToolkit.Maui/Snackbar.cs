// Stand-in for the CommunityToolkit.Maui package, which no registry serves.
// A snackbar keeps its text, button text, duration and colours; Show draws nothing, it marks the
// bar as shown and raises Snackbar.Shown so a host program can print it.
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public class SnackbarOptions
    {
        public Color BackgroundColor { get; set; }

        public Color TextColor { get; set; }
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Snackbar
    {
        /// <summary>Raised by every Show, with the snackbar shown.</summary>
        public static event EventHandler<Snackbar> Shown;

        public string Text { get; private set; }

        public string ActionButtonText { get; private set; }

        public TimeSpan Duration { get; private set; }

        public SnackbarOptions VisualOptions { get; private set; }

        public bool IsShown { get; private set; }

        public static Snackbar Make(string message, string actionButtonText = "OK", TimeSpan? duration = null, SnackbarOptions visualOptions = null)
            => new Snackbar
            {
                Text = message,
                ActionButtonText = actionButtonText,
                Duration = duration ?? TimeSpan.FromSeconds(3),
                VisualOptions = visualOptions ?? new SnackbarOptions()
            };

        public Task Show(CancellationToken token = default)
        {
            IsShown = true;
            Shown?.Invoke(null, this);
            return Task.CompletedTask;
        }
    }
}
