/*
 * Challenge item with description strings, an optional type and a count of times it was met.
 * IsExpanded raises PropertyChanged for bound views; the other members do not. An item is complete
 * when its count is above zero, and only incomplete items of searchable types offer event search.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valsano.Common
{
    public class ValsanoChallengeItem : INotifyPropertyChanged
    {
        private bool _isExpanded;
        private string _centre;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsExpanded
        {
            get => this._isExpanded;
            set
            {
                this._isExpanded = value;
                this.OnPropertyChanged();
            }
        }

        public string Left { get; set; }
        public string Centre
        {
            get => this._centre;
            set
            {
                this._centre = value;
                // Setting Centre marks the item complete with a count of 1; a later assignment to
                // ItemCount replaces that, so the order of assignment matters.
                this.ItemCount = 1;
            }
        }
        public ChallengeItemType? ItemType { get; set; }
        public string Value { get; set; }
        public int ItemCount { get; set; }

        public bool IsComplete => this.ItemCount > 0;
        public bool CanFindEvents
        {
            get
            {
                // True only for incomplete items whose type is one of the name, region or
                // event-number kinds.
                return !this.IsComplete && this.IsSearchableItemType();
            }
        }

        private bool IsSearchableItemType()
        {
            // A null ItemType falls to the default arm and is not searchable.
            return this.ItemType switch
            {
                ChallengeItemType.EventNumberEquals or ChallengeItemType.InRegion or ChallengeItemType.NameContains or ChallengeItemType.NameEndsWith or ChallengeItemType.NameEquals or ChallengeItemType.NameIsIn or ChallengeItemType.NameStartsWith => true,
                _ => false,
            };
        }


        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
