/*
 * Lists the upcoming cancellations of one event location. Name and ShortName must be set before
 * activation. On activation ShortName becomes the title, and Name is used to fetch the location
 * from the location manager. Its cancellations from today onward are kept, and NoCancellations
 * flags an empty result.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valsano.ViewModels
{
    public class CancellationsViewModel : Screen
    {
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private IList<ValsanoCancellation> _cancellations;
        private ValsanoCancellation _selectedCancellation;
        private bool _noCancellations;

        public IList<ValsanoCancellation> Cancellations
        {
            get => _cancellations;
            set
            {
                _cancellations = value;
                NotifyOfPropertyChange(() => Cancellations);
            }
        }
        public ValsanoCancellation SelectedCancellation
        {
            get => _selectedCancellation;
            set
            {
                _selectedCancellation = value;
                NotifyOfPropertyChange(() => SelectedCancellation);
            }
        }
        public bool NoCancellations
        {
            get => _noCancellations;
            set
            {
                _noCancellations = value;
                NotifyOfPropertyChange(() => NoCancellations);
            }
        }
        public string Name { get; set; }
        public string ShortName { get; set; }

        public CancellationsViewModel(IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoLocationManager = valsanoLocationManager;
            DisplayName = string.Empty;
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DisplayName = ShortName;
            var location = _valsanoLocationManager.GetLocation(Name);
            // Only the dates are compared, in local time, so a cancellation at 08:00 today still
            // shows at 20:00 today. An unknown location gives an empty list instead of null.
            Cancellations = location?.Cancellations.Where(x => x.Date.Date >= DateTime.Now.Date).ToList() ?? [];
            // Always computed from a list that is never null, so the empty state is shown for
            // unknown locations too.
            NoCancellations = !Cancellations.Any();
            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Clearing the selection right away means no item stays selected and the same item can be
        /// chosen again.
        /// </summary>
        public void SelectionChanged()
        {
            SelectedCancellation = null;
        }
    }
}
