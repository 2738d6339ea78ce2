/*
 * Drives a map screen of event locations passed in through NavigationArgs. On activation it picks
 * the map theme, asks for location permission and may centre on the device, then builds pins for
 * one event type at a time. The show commands switch that type, dim the other button and rebuild
 * both the pins and the searchable list. Typing into SearchQuery refilters that list. Picking a
 * result centres the map on it and closes search. Tapping a pin opens that event's options.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class BasicMapViewModel : Screen
    {
        private AppTheme _mapTheme;
        private IList<MapPin> _locations;
        private MapSpan _location;
        private MapSpan _visibleRegion;
        private bool _locationEnabled;
        private string _searchQuery;
        private FilterableCollection<ValsanoLocation> _searchResults;
        private ValsanoLocation _selectedSearchResult;
        private bool _searchOpen;
        private double _valsanoOpacity;
        private double _juniorValsanoOpacity;
        /// <summary>
        /// Starts at the enum's default value until a show command sets it, and decides which type
        /// DisplayLocations keeps.
        /// </summary>
        private EventType _valsanoTypeFilter;
        private readonly IValsanoOptionsManager _valsanoOptionsManager;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;

        public AppTheme MapTheme
        {
            get => _mapTheme;
            set
            {
                _mapTheme = value;
                NotifyOfPropertyChange(() => MapTheme);
            }
        }
        public IList<MapPin> Locations
        {
            get => _locations;
            set
            {
                _locations = value;
                NotifyOfPropertyChange(() => Locations);
            }
        }
        public MapSpan Location
        {
            get => _location;
            set
            {
                _location = value;
                NotifyOfPropertyChange(() => Location);
            }
        }
        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            set
            {
                _visibleRegion = value;
                NotifyOfPropertyChange(() => VisibleRegion);
            }
        }
        public bool LocationEnabled
        {
            get => _locationEnabled;
            set
            {
                _locationEnabled = value;
                NotifyOfPropertyChange(() => LocationEnabled);
            }
        }
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                // Filter reruns the predicate built in DisplayLocations, which reads this new
                // query, so results follow every keystroke.
                SearchResults.Filter();
                NotifyOfPropertyChange(() => SearchQuery);
                // AnySearchResults is computed, so it has to be raised here after the filter has
                // run.
                NotifyOfPropertyChange(() => AnySearchResults);
            }
        }
        public FilterableCollection<ValsanoLocation> SearchResults
        {
            get => _searchResults;
            private set
            {
                _searchResults = value;
                NotifyOfPropertyChange(() => SearchResults);
            }
        }
        public ValsanoLocation SelectedSearchResult
        {
            get => _selectedSearchResult;
            set
            {
                _selectedSearchResult = value;
                NotifyOfPropertyChange(() => SelectedSearchResult);
            }
        }
        public bool SearchOpen
        {
            get => _searchOpen;
            set
            {
                _searchOpen = value;
                NotifyOfPropertyChange(() => SearchOpen);
            }
        }
        public double ValsanoOpacity
        {
            get => _valsanoOpacity;
            set
            {
                _valsanoOpacity = value;
                NotifyOfPropertyChange(() => ValsanoOpacity);
            }
        }
        public double JuniorValsanoOpacity
        {
            get => _juniorValsanoOpacity;
            set
            {
                _juniorValsanoOpacity = value;
                NotifyOfPropertyChange(() => JuniorValsanoOpacity);
            }
        }
        /// <summary>
        /// False both when no collection has been built and when no item passes the current query.
        /// </summary>
        public bool AnySearchResults => (SearchResults != null && SearchResults.FilteredItems.Any());
        public ICommand CloseSearchCommand { get; set; }
        public ICommand ShowValsanosCommand { get; set; }
        public ICommand ShowJuniorValsanosCommand { get; set; }
        public BasicMapNavigationArgs NavigationArgs { get; set; }

        /// <summary>
        /// The managers are only used later, when a pin is tapped and when activation reads the map
        /// settings.
        /// </summary>
        public BasicMapViewModel(IValsanoOptionsManager valsanoOptionsManager, IValsanoSettingsManager valsanoSettingsManager)
        {
            _valsanoOptionsManager = valsanoOptionsManager;
            _valsanoSettingsManager = valsanoSettingsManager;

            CloseSearchCommand = new Command(CloseSearch);
            ShowValsanosCommand = new Command(ShowValsanos);
            ShowJuniorValsanosCommand = new Command(ShowJuniorValsanos);

            DisplayName = string.Empty;
        }

        /// <summary>
        /// NavigationArgs must be set before activation, because the title and the pin data are
        /// read from it here.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            DisplayName = NavigationArgs.DisplayName;
            // A stored theme of Unspecified follows the system theme: Dark stays Dark and any
            // other system value becomes Light. Any other stored value is used as is.
            MapTheme = (AppTheme)_valsanoSettingsManager.Settings.MapSettings.Theme == AppTheme.Unspecified
                ? (AppInfo.RequestedTheme == AppTheme.Dark ? AppTheme.Dark : AppTheme.Light)
                : (AppTheme)_valsanoSettingsManager.Settings.MapSettings.Theme;
            await CheckLocationPermission();
            // Passing true keeps the existing pins when the screen is activated again, so the type
            // filter chosen earlier survives.
            DisplayLocations(true);
            await base.OnActivateAsync(cancellationToken);
        }

        public Task ValsanoSelected(MapPin location)
        {
            // Options are looked up by the location's Name, not by its ShortName.
            return _valsanoOptionsManager.ShowOptions(location.Location.Name);
        }

        public void SearchResultelected()
        {
            if (SelectedSearchResult == null)
            {
                return;
            }

            // The pick is copied and then cleared, so the list shows no selection and the same
            // result can be picked again.
            var searchResult = SelectedSearchResult;
            SelectedSearchResult = null;

            // Centres on the result with a radius of 4000 metres, which is tighter than the 10000
            // metres used for the device position.
            Location = MapSpan.FromCenterAndRadius(new Location(searchResult.Position.Latitude, searchResult.Position.Longitude), new Distance(4000));
            // Clearing the query also empties the filtered results, since a blank query matches
            // nothing.
            CloseSearch();
        }

        public void OpenSearch()
        {
            SearchOpen = true;
        }

        private void CloseSearch()
        {
            // Goes through the SearchQuery setter, so the results are refiltered and
            // AnySearchResults is raised as well.
            SearchQuery = string.Empty;
            SearchOpen = false;
        }

        private void ShowValsanos()
        {
            // Pressing the button of the type already shown returns here without rebuilding the
            // pins.
            if (_valsanoTypeFilter == EventType.Valsano)
            {
                return;
            }

            _valsanoTypeFilter = EventType.Valsano;
            // False forces a rebuild even though pins already exist.
            DisplayLocations(false);
        }

        private void ShowJuniorValsanos()
        {
            if (_valsanoTypeFilter == EventType.JuniorValsano)
            {
                return;
            }

            _valsanoTypeFilter = EventType.JuniorValsano;
            DisplayLocations(false);
        }

        private async Task CheckLocationPermission()
        {
            try
            {
                // Once permission has been granted, later activations skip both the prompt and the
                // recentring.
                if (LocationEnabled)
                {
                    return;
                }

                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    // The user is only prompted when the first check does not report Granted.
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted)
                {
                    LocationEnabled = true;
                    // The map is only recentred when permission ends up granted. A denial leaves
                    // the map where it was.
                    await MoveToCurrentLocation();
                }
            }
            catch (NotImplementedException)
            {
                // A platform with no permission API (plain net10.0) has none to grant, so the
                // position is read directly.
                LocationEnabled = true;
                await MoveToCurrentLocation();
            }
            catch
            {
            }
        }

        private async Task MoveToCurrentLocation()
        {
            try
            {
                // The last known fix can be null, for example when the device has not recorded a
                // position yet, and then the map is left unchanged.
                var currentLocation = await Geolocation.GetLastKnownLocationAsync();

                if (currentLocation == null)
                {
                    return;
                }

                // Radius 10000 metres around the device position.
                Location = MapSpan.FromCenterAndRadius(new Location(currentLocation.Latitude, currentLocation.Longitude), new Distance(10000));
            }
            catch
            {
            }
        }

        private void DisplayLocations(bool useCache)
        {
            // Returns early only when pins already exist and the caller asked for the cache. At
            // the first activation, when Locations is null, the pins are always built.
            if (Locations != null & useCache)
            {
                return;
            }

            // Any filter value other than Valsano, including the enum default if that is not
            // Valsano, highlights the junior button.
            if (_valsanoTypeFilter == EventType.Valsano)
            {
                ValsanoOpacity = 1;
                JuniorValsanoOpacity = 0.5;
            }
            else
            {
                ValsanoOpacity = 0.5;
                JuniorValsanoOpacity = 1;
            }

            // Each pin reports back through ValsanoSelected, which opens the options for that event
            // by its Name.
            Locations = NavigationArgs.Locations.Where(x => x.Location.ValsanoType == _valsanoTypeFilter).Select(x => new MapPin(ValsanoSelected)
            {
                Position = new Location(x.Location.Position.Latitude, x.Location.Position.Longitude),
                Label = x.Icon.ToString(),
                ShortName = x.Location.ShortName,
                IconType = x.Icon,
                Location = x.Location
            }).ToList();

            // A query matches when it is not blank, has at least 3 characters and occurs anywhere
            // in ShortName, ignoring case, diacritics and symbols. For example "ca" matches
            // nothing, while "cafe" matches a ShortName such as "Le Café".
            SearchResults = new FilterableCollection<ValsanoLocation>(x =>
                !string.IsNullOrWhiteSpace(SearchQuery) &&
                SearchQuery.Length >= 3 &&
                CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.ShortName, SearchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0
            )
            {
                Items = Locations.Select(x => x.Location).ToList(),
            };
        }
    }
}
