/*
 * A result from a participant lookup. Only CanBeAdded raises PropertyChanged, so a bound add
 * button can refresh when it changes. The other properties are plain values, and three of them are
 * built from those values.
 */
using System.Runtime.CompilerServices;

namespace Valsano.Common
{
    public class ValsanonerLookup : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _canBeAdded;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool CanBeAdded
        {
            get
            {
                return _canBeAdded;
            }
            set
            {
                _canBeAdded = value;
                // Raises the event on every set, even if the value is unchanged.
                OnPropertyChanged("CanBeAdded");
            }
        }

        public string AthleteID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int HomeRunID { get; set; }
        public int CountryCode { get; set; }
        public string SelectButtonText { get; set; }
        public bool IsSupporter { get; set; }
        public string HomeRunShortName { get; set; }
        /// <summary>
        /// Puts "A" before the id, so AthleteID "123" becomes "A123".
        /// </summary>
        public string FormattedBarcode { get => "A" + AthleteID; }
        public string Name { get => FirstName + " " + LastName; }
        /// <summary>
        /// For example, "A123 | " followed by the home run's short name.
        /// </summary>
        public string Meta { get => FormattedBarcode + " | " + HomeRunShortName; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
