// Stand-in for the The49.Maui.BottomSheet package, which no registry serves.
// The sheet keeps its content and settings, opens and closes for real (IsShown, the static list of
// open sheets, the Showing, Shown and Dismissed events) and draws nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("https://schemas.the49.com/dotnet/2023/maui", "The49.Maui.BottomSheet")]

namespace The49.Maui.BottomSheet
{
    /// <summary>How a sheet was closed: by the user (swipe, back, backdrop) or by code.</summary>
    public enum DismissOrigin
    {
        Gesture,
        Programmatic
    }

    /// <summary>A height the sheet can rest at.</summary>
    public abstract class Detent
    {
    }

    /// <summary>The height of the sheet's content.</summary>
    public class ContentDetent : Detent
    {
    }

    public class BottomSheet : ContentView
    {
        private static readonly object OpenLock = new object();
        private static readonly List<BottomSheet> Open = new List<BottomSheet>();

        public static readonly BindableProperty HasBackdropProperty =
            BindableProperty.Create(nameof(HasBackdrop), typeof(bool), typeof(BottomSheet), false);

        public static readonly BindableProperty HasHandleProperty =
            BindableProperty.Create(nameof(HasHandle), typeof(bool), typeof(BottomSheet), false);

        public static readonly BindableProperty IsCancelableProperty =
            BindableProperty.Create(nameof(IsCancelable), typeof(bool), typeof(BottomSheet), true);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(BottomSheet), 0d);

        public static readonly BindableProperty DetentsProperty =
            BindableProperty.Create(nameof(Detents), typeof(IList<Detent>), typeof(BottomSheet),
                defaultValueCreator: _ => new List<Detent>());

        /// <summary>Raised when the sheet starts to open.</summary>
        public event EventHandler Showing;

        /// <summary>Raised once the sheet is open.</summary>
        public event EventHandler Shown;

        /// <summary>Raised once the sheet is closed, with how it was closed.</summary>
        public event EventHandler<DismissOrigin> Dismissed;

        public bool HasBackdrop
        {
            get => (bool)GetValue(HasBackdropProperty);
            set => SetValue(HasBackdropProperty, value);
        }

        public bool HasHandle
        {
            get => (bool)GetValue(HasHandleProperty);
            set => SetValue(HasHandleProperty, value);
        }

        public bool IsCancelable
        {
            get => (bool)GetValue(IsCancelableProperty);
            set => SetValue(IsCancelableProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public IList<Detent> Detents
        {
            get => (IList<Detent>)GetValue(DetentsProperty);
            set => SetValue(DetentsProperty, value);
        }

        /// <summary>True from ShowAsync until the sheet is dismissed.</summary>
        public bool IsShown { get; private set; }

        /// <summary>The open sheets, oldest first.</summary>
        public static IReadOnlyList<BottomSheet> OpenSheets
        {
            get
            {
                lock (OpenLock)
                {
                    return Open.ToArray();
                }
            }
        }

        /// <summary>The sheet on top, or null when none is open.</summary>
        public static BottomSheet Current
        {
            get
            {
                lock (OpenLock)
                {
                    return Open.Count == 0 ? null : Open[Open.Count - 1];
                }
            }
        }

        /// <summary>Opens the sheet; opening an open sheet does nothing.</summary>
        public Task ShowAsync(bool animated = true)
        {
            if (IsShown)
            {
                return Task.CompletedTask;
            }

            Showing?.Invoke(this, EventArgs.Empty);
            lock (OpenLock)
            {
                Open.Add(this);
            }
            IsShown = true;
            Shown?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>Closes the sheet from code; closing a closed sheet does nothing.</summary>
        public Task DismissAsync(bool animated = true)
        {
            Close(DismissOrigin.Programmatic);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the sheet as the user would (swipe, back button, backdrop tap), for a host program;
        /// a sheet that is not cancelable stays open. Returns whether it closed.
        /// </summary>
        public bool Cancel()
        {
            if (!IsShown || !IsCancelable)
            {
                return false;
            }

            Close(DismissOrigin.Gesture);
            return true;
        }

        private void Close(DismissOrigin origin)
        {
            if (!IsShown)
            {
                return;
            }

            lock (OpenLock)
            {
                Open.Remove(this);
            }
            IsShown = false;
            Dismissed?.Invoke(this, origin);
        }
    }
}
