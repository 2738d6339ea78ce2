/*
 * One row of an event's history, with runner and volunteer counts and two flags for whether the
 * user ran or volunteered. Only the two flags raise PropertyChanged when set, so bound views
 * refresh for them alone. Summary and FormattedDate are read-only text built from the other
 * values.
 */
using System;
using System.Runtime.CompilerServices;

namespace Valsano.Common
{
    public class ValsanoEventHistorySummary : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _userRanAtThisEvent;

        private bool _userVolunteeredAtThisEvent;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public int RunNumber { get; set; }

        public System.DateTime Date { get; set; }

        public int Runners { get; set; }

        public int Volunteers { get; set; }

        public bool UserRanAtThisEvent
        {
            get
            {
                return _userRanAtThisEvent;
            }
            set
            {
                _userRanAtThisEvent = value;
                // Raises the event on every set, even if the value is unchanged.
                OnPropertyChanged("UserRanAtThisEvent");
            }
        }

        public bool UserVolunteeredAtThisEvent
        {
            get
            {
                return _userVolunteeredAtThisEvent;
            }
            set
            {
                _userVolunteeredAtThisEvent = value;
                OnPropertyChanged("UserVolunteeredAtThisEvent");
            }
        }

        /// <summary>
        /// For example, 120 runners and 15 volunteers give "120 Runners | 15 Volunteers".
        /// </summary>
        public string Summary
        {
            get
            {
                return $"{Runners} Runners | {Volunteers} Volunteers";
            }
        }

        public string FormattedDate
        {
            get
            {
                return DateParser.ToDateAgo(Date, "dd MMMM yyyy");
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is passed. The
        /// setters above pass the name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
