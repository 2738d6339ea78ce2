/*
 * Base for screens shown as a bottom sheet. Deactivating the screen sets IsOpen to false if it was
 * open. RaiseCompleted lets a sheet tell Completed subscribers that it has finished.
 */
using Caliburn.Micro;
using System;

namespace Valsano.ViewModels
{
    public abstract class BottomSheetViewModel : Screen
    {
        private bool _isOpen;

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                NotifyOfPropertyChange(() => IsOpen);
            }
        }

        public event EventHandler Completed;

        protected override System.Threading.Tasks.Task OnDeactivateAsync(bool close, System.Threading.CancellationToken cancellationToken)
        {
            if (IsOpen)
            {
                IsOpen = false;
            }

            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public void RaiseCompleted()
        {
            // Does nothing when no handler is attached.
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
