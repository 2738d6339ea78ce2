/*
 * A friend entry on the manage-friends screen. Only IsIncludedInFeed raises a change notification,
 * so only that value updates a bound view when it changes later.
 */
using Caliburn.Micro;

namespace Valsano.Models
{
    public class ManageFriend : PropertyChangedBase
    {
        private bool _isIncludedInFeed;

        public string Barcode { get; set; }
        public string FormattedBarcode { get; set; }
        public string Name { get; set; }
        public bool IsSupporter { get; set; }
        public bool IsIncludedInFeed
        {
            get
            {
                return _isIncludedInFeed;
            }
            set
            {
                _isIncludedInFeed = value;
                NotifyOfPropertyChange(() => IsIncludedInFeed);
            }
        }
    }
}
