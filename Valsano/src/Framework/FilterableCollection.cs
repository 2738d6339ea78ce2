/*
 * Holds a list together with a filtered view of it, and raises change notifications for both lists
 * and their counts. Replacing Items raises a notification for Count and then filters again. Filter
 * rebuilds FilteredItems, which raises notifications for FilteredItems and FilteredCount. Changing
 * Items in place or changing what the predicate checks needs an explicit call to Filter.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Framework
{
    public class FilterableCollection<T> : PropertyChangedBase
    {
        private IList<T> _filteredItems;
        private IList<T> _items;
        private readonly Predicate<T> _filter;

        public IList<T> FilteredItems
        {
            get
            {
                return _filteredItems;
            }
            private set
            {
                _filteredItems = value;
                NotifyOfPropertyChange(() => FilteredItems);
                NotifyOfPropertyChange(() => FilteredCount);
            }
        }
        public IList<T> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                NotifyOfPropertyChange(() => Count);
                Filter();
            }
        }
        public int Count => Items.Count;
        public int FilteredCount => FilteredItems.Count;

        /// <summary>
        /// Setting Items already runs Filter on an empty list, and FilteredItems is then replaced
        /// with a new empty list of its own.
        /// </summary>
        public FilterableCollection(Predicate<T> filter)
        {
            _filter = filter;
            Items = new List<T>();
            FilteredItems = new List<T>();
        }

        /// <summary>
        /// For example, items 1, 2, 3 and 4 with an even-number predicate give FilteredItems 2 and
        /// 4, so FilteredCount is 2. With no predicate, FilteredItems is the same list instance as
        /// Items.
        /// </summary>
        public void Filter()
        {
            if (_filter != null && Items != null)
                FilteredItems = Items.Where(x => _filter(x)).ToList();
            else
                FilteredItems = Items;
        }
    }
}
