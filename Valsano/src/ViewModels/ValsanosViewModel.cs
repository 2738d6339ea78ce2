/*
 * Builds the grouped event list for a favourites screen: a group of favourite locations and a
 * group of visited locations, each resolved through the location manager. Every activation calls
 * DisplayValsanos. That method keeps the current groups when the favourites still match, and
 * otherwise rebuilds both groups. Building the favourites group also prunes stored favourites
 * whose location is missing or unavailable. Picking an event clears the selection and shows
 * options for that event by name.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Data;
using Valsano.Models;

namespace Valsano.ViewModels
{
    public class ValsanosViewModel : Screen
    {
        public const string Name = "Favourites";
        public const string Icon = "favourite_dark.png";
        
        /// <summary>
        /// Holds zero, one or two groups, with favourites first; a group with no entries is left
        /// out.
        /// </summary>
        private List<EventGroup> _events;
        private ValsanoLocation _selectedEvent;
        private bool _noEvents;

        private readonly IValsanoFavouritesManager _valsanoFavouritesManager;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoSessionManager _valsanoSessionManager;
        private readonly IValsanoOptionsManager _valsanoOptionsManager;

        public List<EventGroup> Events
        {
            get => _events;
            set
            {
                _events = value;
                NotifyOfPropertyChange(() => Events);
            }
        }

        public ValsanoLocation SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                NotifyOfPropertyChange(() => SelectedEvent);
            }
        }

        public bool NoEvents
        {
            get => _noEvents;
            set
            {
                _noEvents = value;
                NotifyOfPropertyChange(() => NoEvents);
            }
        }

        public ValsanosViewModel(IValsanoFavouritesManager valsanoFavouritesManager, IValsanoLocationManager valsanoLocationManager, IValsanoSessionManager valsanoSessionManager, IValsanoOptionsManager valsanoOptionsManager)
        {
            _valsanoFavouritesManager = valsanoFavouritesManager;
            _valsanoLocationManager = valsanoLocationManager;
            _valsanoSessionManager = valsanoSessionManager;
            _valsanoOptionsManager = valsanoOptionsManager;

            DisplayName = Name;
            Events = new List<EventGroup>();
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DisplayValsanos();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task EventSelected()
        {
            if (SelectedEvent == null)
            {
                return;
            }

            var selected = SelectedEvent;
            // The selection is cleared first, so the same event can be picked again.
            SelectedEvent = null;

            await _valsanoOptionsManager.ShowOptions(selected.Name);
        }

        private void DisplayValsanos()
        {
            // update if favourites count changes or if any of the favourites are no longer favourites
            var existingFavourites = Events.FirstOrDefault(x => x.GroupName == Name) ?? new EventGroup();
            // An empty Events list always rebuilds. Otherwise the groups are kept only when the
            // favourites group has as many entries as there are stored favourites and every stored
            // name appears in it. With no favourites group present, the count compared is 0, so
            // any stored favourite forces a rebuild. Visited locations are not compared, so new
            // visits alone do not refresh the list.
            if (Events.Any()
                && (existingFavourites.Count == _valsanoFavouritesManager.FavouriteValsanos.Count
                    && _valsanoFavouritesManager.FavouriteValsanos.All(x => existingFavourites.Any(y => y.Name == x.Name)))
                )
            {
                return;
            }

            var events = new List<EventGroup>();
            var favourites = GetFavourites();
            if (favourites != null)
            {
                events.Add(favourites);
            }

            var visited = GetVisited();
            if (visited != null)
            {
                events.Add(visited);
            }

            Events = events;
            NoEvents = !Events.Any();
        }

        private EventGroup GetFavourites()
        {
            // Favourites whose location lookup returns null or is marked unavailable are removed
            // from the favourites manager during filtering, so they are gone on later activations
            // too.
            var list = _valsanoFavouritesManager.FavouriteValsanos
                .Where(x =>
                {
                    var location = _valsanoLocationManager.GetLocation(x.Name);
                    if (location == null || location.Unavailable)
                    {
                        _valsanoFavouritesManager.RemoveFavourite(x.Name);
                        return false;
                    }

                    return true;
                })
                .Select(x => _valsanoLocationManager.GetLocation(x.Name)).ToList();

            if (!list.Any())
            {
                // Returns null rather than an empty group, so DisplayValsanos leaves the group
                // out.
                return null;
            }

            var group = new EventGroup
            {
                GroupName = Name
            };

            group.AddRange(list);
            return group;
        }

        private EventGroup GetVisited()
        {
            // Runs are reduced to one entry per event name and paired with their location; names
            // with no known location are dropped. Volunteering is treated the same way below.
            var valsanos = _valsanoSessionManager.SignedInValsanoner.AllValsanos.DistinctBy(x => x.Name)
                .Where(x => _valsanoLocationManager.GetLocation(x.Name) != null)
                .Select(x =>
                {
                    var location = _valsanoLocationManager.GetLocation(x.Name);
                    return new { Date = x.Date, Location = location };
                }).ToList();

            var volunteerings = _valsanoSessionManager.SignedInValsanoner.VolunteerSummariesDetailed.DistinctBy(x => x.EventName)
                .Where(x => _valsanoLocationManager.GetLocation(x.EventName) != null)
                .Select(x =>
                {
                    var location = _valsanoLocationManager.GetLocation(x.EventName);
                    return new { Date = x.Date, Location = location };
                }).ToList();

            // Merges both sources per location, keeps the latest date, and sorts newest first. For
            // example, a run at A and a later volunteering at A give one A entry dated at the
            // volunteering.
            var visitedList = valsanos.Concat(volunteerings).GroupBy(x => x.Location.Name)
                .Select(x => x.OrderByDescending(y => y.Date).First()).OrderByDescending(x => x.Date)
                .Select(x => x.Location).ToList();

            if (!visitedList.Any())
            {
                return null;
            }

            // The Visited group always follows favourites in Events, because DisplayValsanos adds
            // it second.
            var visitedGroup = new EventGroup
            {
                GroupName = "Visited",
            };

            visitedGroup.AddRange(visitedList);

            return visitedGroup;
        }
    }
}
