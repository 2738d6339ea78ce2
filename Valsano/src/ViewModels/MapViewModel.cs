/*
 * Drives a map screen of event locations: on each activation it picks a map theme, centres on the
 * device position or else the user's home event, and rebuilds the location lists unless a
 * navigation made from this screen asked to keep them. RefreshMap is the single path that turns
 * those lists into what the view binds to: SelectLocations narrows them by the visited,
 * not-visited and tag filters, FindNENDY picks the nearest qualifying location, and DisplayPins
 * builds pins, optional Voronoi polygons and the search source. Pin taps, map taps and the NENDY
 * button all lead to the same near-here navigation, passing the current visible locations.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Common;
using System.Globalization;
using System.Linq;
using Valsano.Framework;
using Valsano.Models;
using PinIconType = Valsano.Common.PinIconType;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Controls;
using Map = Microsoft.Maui.Controls.Maps;
using VoronatorSharp;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Caliburn.Micro screen; every bindable property raises a change notification on set, and the
    /// commands are wired once in the constructor.
    /// </summary>
    public class MapViewModel : Screen
    {
        public const string Name = "Events";
        public const string Icon = "pin_drop_dark.png";

        /// <summary>
        /// Used both as the extra button label in ValsanoSelected and as the value compared against
        /// the chosen option, so the two always match.
        /// </summary>
        private const string OptionSelect = "Select";

        private readonly INavigator _navigationService;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IValsanoOptionsManager _valsanoOptionsManager;
        private readonly IValsanoSessionManager _valsanoSessionManager;
        private readonly IDialogProvider _dialogProvider;
        private readonly IEventPlannerManager _eventPlannerManager;
        private readonly IValsanoUserManager _valsanoUserManager;

        private AppTheme _mapTheme;
        private List<MapPin> _locations;
        private List<Polygon> _voronoi;
        private MapSpan _location;
        private MapSpan _visibleRegion;
        private bool _locationEnabled;

        private double _valsanoOpacity;
        private double _juniorValsanoOpacity;

        private string _nendyName;
        private string _nendyDistance;
        private bool _hasNENDY;
        private bool _hasFilters;
        private string _filterText;

        private string _searchQuery;
        private FilterableCollection<ValsanoLocation> _searchResults;
        private ValsanoLocation _selectedSearchResult;
        private bool _searchOpen;

        /// <summary>
        /// Point that distances are measured from: the last known device position, or the home
        /// event position when that is unavailable. Null until one of them is found.
        /// </summary>
        private Location _userPostion;

        /// <summary>
        /// Starts at the enum's default value, which RefreshMap treats like any non-Valsano filter.
        /// </summary>
        private EventType _valsanoTypeFilter;
        private MapLayer _layer;

        private NENDY _nendy;

        /// <summary>
        /// Deferred LINQ queries over the location manager, so they are re-run, and their
        /// MapLocation objects recreated, each time they are enumerated.
        /// </summary>
        private IEnumerable<MapLocation> _valsanoLocations;
        private IEnumerable<MapLocation> _juniorValsanoLocations;
        /// <summary>
        /// Materialised result of the last SelectLocations call; DisplayPins, CalculateNENDY and
        /// the near-here navigations all read it, and the Voronoi loop relies on its order matching
        /// Locations.
        /// </summary>
        private List<MapLocation> _visibleLocations;

        /// <summary>
        /// Cleared before any navigation away that should leave the map as it is, so the next
        /// OnActivateAsync skips rebuilding; that activation sets it back to true.
        /// </summary>
        private bool _reloadLocations = true;

        public MapViewModel(
            INavigator navigationService,
            IValsanoLocationManager valsanoLocationManager,
            IValsanoSettingsManager valsanoSettingsManager,
            IValsanoOptionsManager valsanoOptionsManager,
            IValsanoSessionManager valsanoSessionManager,
            IDialogProvider dialogProvider,
            IEventPlannerManager eventPlannerManager,
            IValsanoUserManager valsanoUserManager)
        {
            this._navigationService = navigationService;
            this._valsanoLocationManager = valsanoLocationManager;
            this._valsanoSettingsManager = valsanoSettingsManager;
            this._valsanoOptionsManager = valsanoOptionsManager;
            this._valsanoSessionManager = valsanoSessionManager;
            this._dialogProvider = dialogProvider;
            this._eventPlannerManager = eventPlannerManager;
            this._valsanoUserManager = valsanoUserManager;

            // Clearing the flag keeps the current pins and filters when the user comes back from
            // the search page.
            this.SearchCommand = new Command(async () =>
            {
                this._reloadLocations = false;
                await this._navigationService.NavigateToSearchValsanos(new SearchValsanosNavigationArgs { AllowSet = false, EventTypeFilter = EventType.All });
            });
            this.OptionsCommand = new Command(async () =>
            {
                // A null position is passed when neither the device nor the home event gave a
                // position.
                await this._navigationService.NavigateToMapOptions(this._userPostion == null ? null : new Position { Latitude = this._userPostion.Latitude, Longitude = this._userPostion.Longitude });
            });
            this.ShowValsanosCommand = new Command(this.ShowValsanos);
            this.ShowJuniorValsanosCommand = new Command(this.ShowJuniorValsanos);
            this.NENDYSelectedCommand = new Command(async () => await this.NENDYSelected());
            // The bound parameter is cast to Location in LocationSelected, so the view must pass a
            // Location.
            this.TappedCommand = new Command(async (postion) => await this.LocationSelected(postion));
            this.CloseSearchCommand = new Command(this.CloseSearch);

            this.DisplayName = Name;
        }

        public AppTheme MapTheme
        {
            get
            {
                return this._mapTheme;
            }

            set
            {
                this._mapTheme = value;
                this.NotifyOfPropertyChange(() => this.MapTheme);
            }
        }

        public List<MapPin> Locations
        {
            get
            {
                return this._locations;
            }

            set
            {
                this._locations = value;
                this.NotifyOfPropertyChange(() => this.Locations);
            }
        }

        public List<Map.Polygon> Voronoi
        {
            get
            {
                return this._voronoi;
            }

            set
            {
                this._voronoi = value;
                this.NotifyOfPropertyChange(() => this.Voronoi);
            }
        }

        public MapSpan Location
        {
            get
            {
                return this._location;
            }

            set
            {
                this._location = value;
                this.NotifyOfPropertyChange(() => this.Location);
            }
        }

        public MapSpan VisibleRegion
        {
            get
            {
                return this._visibleRegion;
            }

            set
            {
                this._visibleRegion = value;
                this.NotifyOfPropertyChange(() => this.VisibleRegion);
            }
        }

        public bool LocationEnabled
        {
            get
            {
                return _locationEnabled;
            }

            set
            {
                _locationEnabled = value;
                NotifyOfPropertyChange(() => LocationEnabled);
            }
        }

        public double ValsanoOpacity
        {
            get
            {
                return this._valsanoOpacity;
            }

            set
            {
                this._valsanoOpacity = value;
                this.NotifyOfPropertyChange(() => this.ValsanoOpacity);
            }
        }

        public double JuniorValsanoOpacity
        {
            get
            {
                return this._juniorValsanoOpacity;
            }

            set
            {
                this._juniorValsanoOpacity = value;
                this.NotifyOfPropertyChange(() => this.JuniorValsanoOpacity);
            }
        }

        public string NENDYName
        {
            get
            {
                return this._nendyName;
            }

            set
            {
                this._nendyName = value;
                this.NotifyOfPropertyChange(() => this.NENDYName);
            }
        }

        public string NENDYDistance
        {
            get
            {
                return this._nendyDistance;
            }

            set
            {
                this._nendyDistance = value;
                this.NotifyOfPropertyChange(() => this.NENDYDistance);
            }
        }

        public bool HasNENDY
        {
            get
            {
                return this._hasNENDY;
            }

            set
            {
                this._hasNENDY = value;
                this.NotifyOfPropertyChange(() => this.HasNENDY);
            }
        }

        public bool HasFilters
        {
            get
            {
                return this._hasFilters;
            }

            set
            {
                this._hasFilters = value;
                this.NotifyOfPropertyChange(() => this.HasFilters);
            }
        }

        public string FilterText
        {
            get
            {
                return this._filterText;
            }

            set
            {
                this._filterText = value;
                this.NotifyOfPropertyChange(() => this.FilterText);
            }
        }

        public string SearchQuery
        {
            get
            {
                return this._searchQuery;
            }

            set
            {
                this._searchQuery = value;
                // Re-applies the search predicate, which reads this property, so the value is
                // stored first. SearchResults is built in DisplayPins, so the list must exist
                // before a query is set.
                this.SearchResults.Filter();
                this.NotifyOfPropertyChange(() => this.SearchQuery);
                this.NotifyOfPropertyChange(() => this.AnySearchResults);
            }
        }

        public FilterableCollection<ValsanoLocation> SearchResults
        {
            get
            {
                return this._searchResults;
            }

            private set
            {
                this._searchResults = value;
                this.NotifyOfPropertyChange(() => this.SearchResults);
            }
        }

        public ValsanoLocation SelectedSearchResult
        {
            get
            {
                return this._selectedSearchResult;
            }

            set
            {
                this._selectedSearchResult = value;
                this.NotifyOfPropertyChange(() => this.SelectedSearchResult);
            }
        }

        public bool SearchOpen
        {
            get
            {
                return this._searchOpen;
            }

            set
            {
                this._searchOpen = value;
                this.NotifyOfPropertyChange(() => this.SearchOpen);
            }
        }

        /// <summary>
        /// Read-only; the SearchQuery setter raises its change notification, since it depends on
        /// the filtered result.
        /// </summary>
        public bool AnySearchResults
        {
            get
            {
                return this.SearchResults != null && this.SearchResults.FilteredItems.Any();
            }
        }

        public ICommand SearchCommand { get; set; }
        public ICommand OptionsCommand { get; set; }
        public ICommand ShowValsanosCommand { get; set; }
        public ICommand ShowJuniorValsanosCommand { get; set; }
        public ICommand NENDYSelectedCommand { get; set; }
        public ICommand TappedCommand { get; set; }
        public ICommand CloseSearchCommand { get; set; }

        public ValsanonerDetailed Valsanoner { get; set; }
        public MapNavigationArgs NavigationArgs { get; set; }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // True when either visited toggle is off or any map tag is selected; DisplayPins then
            // shows the event count and warns when nothing matches.
            this.HasFilters = !this._valsanoSettingsManager.Settings.MapSettings.ShowVisitedEvents ||
                              !this._valsanoSettingsManager.Settings.MapSettings.ShowNotVisitedEvents ||
                              this._valsanoSessionManager.MapTags.Any();

            // Theme's System, Light and Dark have AppTheme's Unspecified, Light and Dark values.
            var theme = (AppTheme)this._valsanoSettingsManager.Settings.MapSettings.Theme;
            if (theme == AppTheme.Unspecified)
            {
                // Anything other than Light, including an unspecified app theme, resolves to Dark.
                theme = AppInfo.RequestedTheme == AppTheme.Light ? AppTheme.Light : AppTheme.Dark;
            }
            this.MapTheme = theme;

            // Awaited before the rebuild so _userPostion is set when FindNENDY runs inside
            // RefreshMap.
            await this.CheckLocationPermission();

            if (this._reloadLocations)
            {
                if (this.Valsanoner != null)
                {
                    // Calculate visted events
                    var runs = this.Valsanoner.AllValsanos.ToLookup(x => x.Name);
                    var volunteers = this.Valsanoner.VolunteerSummariesDetailed.ToLookup(x => x.EventName);

                    // Only live or coming-soon locations that have a position are kept, with the
                    // flags filled from the lookups.
                    var locations = this._valsanoLocationManager.Locations.Where(x => this.ShouldShowLocation(x.Value)).Select(x => new MapLocation
                    {
                        Location = x.Value,
                        IsVisited = runs.Contains(x.Key),
                        HasVoluntered = volunteers.Contains(x.Key)
                    });

                    this._valsanoLocations = locations.Where(x => x.Location.ValsanoType == EventType.Valsano);
                    this._juniorValsanoLocations = locations.Where(x => x.Location.ValsanoType == EventType.JuniorValsano);
                }
                else
                {
                    // Without a profile every location starts unvisited and unvolunteered, so the
                    // visited filters treat all of them as not visited.
                    var locations = this._valsanoLocationManager.Locations.Where(x => this.ShouldShowLocation(x.Value)).Select(x => new MapLocation
                    {
                        Location = x.Value
                    });

                    this._valsanoLocations = locations.Where(x => x.Location.ValsanoType == EventType.Valsano);
                    this._juniorValsanoLocations = locations.Where(x => x.Location.ValsanoType == EventType.JuniorValsano);
                }

                this.RefreshMap();
            }

            // Reset here so the next activation reloads unless something sets the flag to false
            // again before it.
            this._reloadLocations = true;

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Both conditions are needed: one of the two statuses and a position; locations without a
        /// position can't be pinned or measured.
        /// </summary>
        private bool ShouldShowLocation(ValsanoLocation location)
        {
            return (location.Status == LocationStatus.Live || location.Status == LocationStatus.ComingSoon)
                && location.HasPosition;
        }

        /// <summary>
        /// Handler passed to every MapPin; offers near-here and, when the navigation arguments
        /// allow it, a select button.
        /// </summary>
        public async Task ValsanoSelected(MapPin location)
        {
            // Set before the dialog so that any navigation chosen below returns to an unchanged
            // map.
            this._reloadLocations = false;

            var buttons = new List<string>();
            // NavigationArgs must be set before a pin is tapped, since it is read without a null
            // check.
            if (this.NavigationArgs.AllowSet)
            {
                buttons.Add(OptionSelect);
            }

            var option = await this._valsanoOptionsManager.ShowOptions(location.Location.Name, buttons, new[] { "Events near here" });
            if (option == "Events near here")
            {
                await this._navigationService.NavigateToNENDY(this._visibleLocations, new Position
                {
                    Latitude = location.Position.Latitude,
                    Longitude = location.Position.Longitude
                });
            }
            else if (option == OptionSelect)
            {
                // Selecting stores the tapped event's id in the session and returns to the
                // previous screen with it.
                this._valsanoSessionManager.SelectedEventNumber = location.Location.Id;

                await this._navigationService.GoBack(true);
            }
        }

        /// <summary>
        /// Returns the navigation task when a NENDY exists, otherwise the alert task, so the
        /// command awaits whichever runs.
        /// </summary>
        public Task NENDYSelected()
        {
            if (this.HasNENDY)
            {
                this._reloadLocations = false;

                // HasNENDY only becomes true after FindNENDY ran with a non-null _userPostion, so
                // the position is available here.
                return this._navigationService.NavigateToNENDY(this._visibleLocations, new Position
                {
                    Latitude = this._userPostion.Latitude,
                    Longitude = this._userPostion.Longitude
                });
            }

            return this._dialogProvider.ShowAlert("Unavailable NENDY",
                "This is most likely because you haven't granted the app permission to use your location or your chosen filter resulted in zero locations. Either grant the location permission and restart the app or change the filter",
                "Ok");
        }

        public async Task LocationSelected(object position)
        {
            // Taps before the map has reported a visible region are ignored, since the iOS check
            // needs its radius.
            if (this.VisibleRegion == null)
            {
                return;
            }

            var location = (Location)position;

            var show = true;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Threshold scales with zoom: a visible radius of 70 km gives 5 km; 7 km gives
                // 0.5, raised to the 1 km minimum.
                var distance = Math.Max(1, this.VisibleRegion.Radius.Kilometers / 14);

                // On iOS, a tap within the threshold of any pin shows no dialog, leaving that tap
                // to the pin itself.
                show = !this._locations.Any(x => new Location(x.Position.Latitude, x.Position.Longitude).CalculateDistance(location.Latitude, location.Longitude, DistanceUnits.Kilometers) < distance);
            }

            if (show)
            {
                // Title is the tapped coordinate rounded to one decimal, e.g. [51.5, -0.1].
                var option = await this._dialogProvider.ShowAlert($"[{Math.Round(location.Latitude, 1)}, {Math.Round(location.Longitude, 1)}]", new[] { "Events near here" });
                if (option == "Events near here")
                {
                    this._reloadLocations = false;

                    await this._navigationService.NavigateToNENDY(this._visibleLocations, new Position
                    {
                        Latitude = location.Latitude,
                        Longitude = location.Longitude
                    });
                }
            }
        }

        public void SearchResultSelected()
        {
            if (this.SelectedSearchResult == null)
            {
                return;
            }

            // The selection is cleared before the map moves so the list holds no selected item
            // afterwards.
            var location = this.SelectedSearchResult;
            this.SelectedSearchResult = null;

            // Centres on the chosen event with a 4,000 m radius, closer than the 10 km used for
            // the start position.
            this.Location = MapSpan.FromCenterAndRadius(new Location(location.Position.Latitude, location.Position.Longitude), new Distance(4000));

            this.CloseSearch();
        }

        public void OpenSearch()
        {
            this.SearchOpen = true;
        }

        private void CloseSearch()
        {
            // Clearing the query re-filters the results to empty, since the predicate needs at
            // least three characters.
            this.SearchQuery = string.Empty;
            this.SearchOpen = false;
        }

        public async Task ChooseLayer()
        {
            // Only a change of layer triggers a redraw; choosing the current layer or dismissing
            // the dialog does nothing.
            var option = await this._dialogProvider.ShowAlert("Layer", new List<string> { "None", "Voronoi" });
            if (option == "None" && this._layer != MapLayer.None)
            {
                this._layer = MapLayer.None;
                this.RefreshMap();
            }
            else if (option == "Voronoi" && this._layer != MapLayer.Voronoi)
            {
                this._layer = MapLayer.Voronoi;
                this.RefreshMap();
            }
        }

        /// <summary>
        /// Does nothing if Valsano events are already shown, avoiding a redundant rebuild.
        /// </summary>
        private void ShowValsanos()
        {
            if (this._valsanoTypeFilter == EventType.Valsano)
            {
                return;
            }

            this._valsanoTypeFilter = EventType.Valsano;

            this.RefreshMap();
        }

        private void ShowJuniorValsanos()
        {
            if (this._valsanoTypeFilter == EventType.JuniorValsano)
            {
                return;
            }

            this._valsanoTypeFilter = EventType.JuniorValsano;

            this.RefreshMap();
        }

        /// <summary>
        /// Order matters in both branches: SelectLocations fills _visibleLocations, FindNENDY reads
        /// it to set _nendy, and DisplayPins reads both when choosing icons. The shown type gets
        /// full opacity and the other half.
        /// </summary>
        private void RefreshMap()
        {
            // Any filter other than Valsano, including the default, shows junior events.
            switch (this._valsanoTypeFilter)
            {
                case EventType.Valsano:
                    this.ValsanoOpacity = 1;
                    this.JuniorValsanoOpacity = 0.5;

                    this.SelectLocations(this._valsanoLocations);
                    this.FindNENDY();
                    this.DisplayPins();

                    break;
                default:
                    this.ValsanoOpacity = 0.5;
                    this.JuniorValsanoOpacity = 1;

                    this.SelectLocations(this._juniorValsanoLocations);
                    this.FindNENDY();
                    this.DisplayPins();

                    break;
            }
        }

        /// <summary>
        /// Applies the settings filters on top of the given type's locations; with both visited
        /// toggles off every location is removed.
        /// </summary>
        private void SelectLocations(IEnumerable<MapLocation> locations)
        {
            var _locations = locations;
            if (!this._valsanoSettingsManager.Settings.MapSettings.ShowVisitedEvents)
            {
                _locations = _locations.Where(x => !this.HasVisited(x));
            }

            if (!this._valsanoSettingsManager.Settings.MapSettings.ShowNotVisitedEvents)
            {
                _locations = _locations.Where(this.HasVisited);
            }

            // Continue onto tags, but only if we have some!
            if (this._valsanoSessionManager.MapTags.Any())
            {
                // Tags are grouped by the part of their id before the first '-'; a location must
                // match every group, and matches a group when any tag in it has a predicate
                // returning true or appears in the location's own tags. With tags a-1, a-2 and
                // b-7, a location passes if it has a-1 or a-2, and also b-7.
                _locations = _locations.Where(x => this._valsanoSessionManager.MapTags.GroupBy(y => y.Id.Split('-').First()).All(z => z.Any(a => (a.Predicate != null && a.Predicate(x.Location) || x.Location.Tags.Any(b => b.Id == a.Id)))));
            }

            this._visibleLocations = _locations.ToList();
        }

        /// <summary>
        /// Argument order is min, max, value; used to keep Voronoi vertices within the bounds the
        /// diagram was built with.
        /// </summary>
        private float Clamp(float min, float max, float value) => value < min ? min : value > max ? max : value;

        private void DisplayPins()
        {
            // Planned events are marked only when viewing the active user's own profile, or no
            // profile, and the setting is on. Items dated today or later are grouped by event
            // number, keeping the first per number, so the dictionary has one entry per event.
            var plannedItems = (this.Valsanoner?.Id == null || this.Valsanoner.Id == this._valsanoUserManager.ActiveUser?.Barcode) && this._valsanoSettingsManager.Settings.MapSettings.ShowPlannedEvents
                ? this._eventPlannerManager.Items.Values.Where(x => x.Date.Date >= DateTime.Now.Date).GroupBy(x => x.EventNumber).ToDictionary(x => x.Key, x => x.First())
                : new Dictionary<int, EventPlannerItem>();
         
            // Built in the order of _visibleLocations, so index n of Locations and
            // _visibleLocations refer to the same event.
            this.Locations = this._visibleLocations.Select(x =>
            {
                var icon = this.GetPinIconType(x, plannedItems);
                 return new MapPin(this.ValsanoSelected)
                {
                    Position = new Location(x.Location.Position.Latitude, x.Location.Position.Longitude),
                    Label = icon.ToString(),
                    ShortName = x.Location.ShortName,
                    IconType = icon,
                    Location = x.Location
                };
            }).ToList();

            if (this._layer == MapLayer.Voronoi && this.Locations.Any())
            {
                var voronoi = new List<Map.Polygon>();

                // Points are (longitude, latitude), so vector x is longitude and y latitude
                // throughout the diagram.
                var v2points = this.Locations.Select(x => new Vector2((float)x.Position.Longitude, (float)x.Position.Latitude)).ToList();

                // Bounding box stops just short of the poles and the antimeridian: ±179.9
                // longitude, ±89.5 latitude.
                var voronator = new Voronator(v2points, new Vector2(-179.9f, -89.5f), new Vector2(179.9f, 89.5f));

                for (var n = 0; n < v2points.Count; n++)
                {
                    try
                    {
                        // Cell n belongs to point n, the same index as in Locations and
                        // _visibleLocations; a cell that is empty, missing or throws is skipped so
                        // the remaining cells still draw.
                        var vertices = voronator.GetClippedPolygon(n);
                        if (vertices == null || vertices.Count == 0)
                        {
                            continue;
                        }

                        // Outline contrasts with the theme; visited cells get a fill colour,
                        // others stay transparent.
                        var polygon = new Map.Polygon
                        {
                            StrokeWidth = 1,
                            StrokeColor = this.MapTheme == AppTheme.Light ? Colors.Black : Colors.White,
                            FillColor = this.HasVisited(this._visibleLocations[n]) ? Microsoft.Maui.Graphics.Color.FromRgba(148, 39, 245, 115) : Colors.Transparent
                        };

                        for (var j = 0; j < vertices.Count; j++)
                        {
                            // Geopath takes latitude first, so vertex y goes first and x second,
                            // each clamped to the box.
                            polygon.Geopath.Add(new Location(this.Clamp(-89.5f, 89.5f, vertices[j].y), this.Clamp(-179.9f, 179.9f, vertices[j].x)));
                        }

                        voronoi.Add(polygon);
                    }
                    catch
                    {

                    }
                }

                this.Voronoi = voronoi;
            }
            else
            {
                this.Voronoi = new List<Map.Polygon>();
            }

            // Matches only queries of at least three non-blank characters, as a culture-invariant
            // substring of ShortName that ignores case, diacritics and symbols. The source is the
            // locations now pinned, so search follows the active filters.
            this.SearchResults = new FilterableCollection<ValsanoLocation>(x => !string.IsNullOrWhiteSpace(this.SearchQuery) && this.SearchQuery.Length >= 3 && CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.ShortName, this.SearchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0)
            {
                Items = this.Locations.Select(x => x.Location).ToList()
            };

            if (this.HasFilters)
            {
                // With filters active the banner shows the pin count, e.g. "12 events", and an
                // alert is raised when it is zero.
                this.FilterText = $"{this.Locations.Count} events";
                if (this.Locations.Count == 0)
                {
                    this._dialogProvider.ShowAlert("No Results", "No events where found matching the selected filters", "Ok");
                }
            }
        }

        /// <summary>
        /// Runs on every activation until a position is obtained; once LocationEnabled is true it
        /// returns at once. A denied request falls back to the home event.
        /// </summary>
        private async Task CheckLocationPermission()
        {
            try
            {
                if (this.LocationEnabled)
                {
                    return;
                }

                // Only asks the user when the permission isn't already granted.
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }

                if (status == PermissionStatus.Granted)
                {
                    await MoveToCurrentLocation();
                }
                else
                {
                    MoveToHomeEventLocation();
                }
            }
            catch (NotImplementedException)
            {
                // A platform with no permission API (plain net10.0) has none to grant, so the
                // position is read directly.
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
                // Uses the last known fix, which may be null; then the home event is used instead.
                var position = await Geolocation.GetLastKnownLocationAsync();
                this._userPostion = position;
                if (this._userPostion == null)
                {
                    this.MoveToHomeEventLocation();
                    return;
                }

                this.LocationEnabled = true;
                // Centres on the position with a 10,000 m radius.
                this.Location = MapSpan.FromCenterAndRadius(new Location(this._userPostion.Latitude, this._userPostion.Longitude), new Distance(10000));
            }
            catch
            {

            }
        }

        /// <summary>
        /// A null profile or HomeEventId of zero or less leaves the map and _userPostion unchanged,
        /// so no NENDY is found.
        /// </summary>
        private void MoveToHomeEventLocation()
        {
            if (this.Valsanoner?.HomeEventId > 0)
            {
                var location = this._valsanoLocationManager.GetLocation(this.Valsanoner.HomeEventId);

                if (location != null)
                {
                    // The home event position becomes the reference point, so NENDY distances are
                    // measured from it.
                    this._userPostion = new Location(location.Position.Latitude, location.Position.Longitude);
                    this.LocationEnabled = true;
                    this.Location = MapSpan.FromCenterAndRadius(new Location(this._userPostion.Latitude, this._userPostion.Longitude), new Distance(10000));
                }
            }
        }

        /// <summary>
        /// Precedence: Voronoi layer, then cancellations when shown, then planned, visited, NENDY,
        /// and finally the plain icon for the shown event type.
        /// </summary>
        private PinIconType GetPinIconType(MapLocation location, Dictionary<int, EventPlannerItem> plannedItems)
        {
            if (this._layer == MapLayer.Voronoi)
            {
                return PinIconType.Bullet;
            }

            // With cancellations hidden, every location is treated as uncancelled.
            var cancellationType = this._valsanoSettingsManager.Settings.MapSettings.ShowCancellations ? location.Location.CancellationType : CancellationType.None;
            if (cancellationType != CancellationType.None)
            {
                if (this.HasVisited(location))
                {
                    // Visited cancelled events get their own icons; any cancellation type other
                    // than Future maps to the this-week icon.
                    return cancellationType == CancellationType.Future
                        ? PinIconType.VistedCancelledInFuture
                        : PinIconType.VistedCancelledThisWeek;
                }

                return cancellationType == CancellationType.Future
                    ? PinIconType.CancelledInFuture
                    : PinIconType.CancelledThisWeek;
            }

            // The planned dictionary is keyed by event number and looked up by the location's Id.
            if (this._valsanoSettingsManager.Settings.MapSettings.ShowPlannedEvents && plannedItems.ContainsKey(location.Location.Id))
            {
                return PinIconType.Planned;
            }

            if (this.HasVisited(location))
            {
                return PinIconType.Visited;
            }
 
            // HasNENDY is only true when _nendy was set, so _nendy.Location is non-null here.
            return this.HasNENDY && location.Location.Id == this._nendy.Location.Id
                ? PinIconType.Nendy
                : this._valsanoTypeFilter == EventType.JuniorValsano ? PinIconType.Junior : PinIconType.Normal;
        }

        /// <summary>
        /// Volunteering counts as a visit only when the ShowVolunteeredOnlyAsVisited setting is on.
        /// </summary>
        private bool HasVisited(MapLocation location) => location.IsVisited || (this._valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited && location.HasVoluntered);

        /// <summary>
        /// Returns early with no reference point, leaving HasNENDY and any earlier NENDY as they
        /// were.
        /// </summary>
        private void FindNENDY()
        {
            if (this._userPostion == null)
            {
                return;
            }

            this._nendy = this.CalculateNENDY(this._userPostion);
            if (this._nendy != null)
            {
                this.NENDYName = this._nendy.Location.ShortName;
                this.NENDYDistance = this._nendy.FormattedDistance;
                this.HasNENDY = true;
            }
            else
            {
                this.HasNENDY = false;
            }
        }

        /// <summary>
        /// Linear scan for the closest location among _visibleLocations, skipping those HasVisited
        /// would report and, when any country filter is set, those outside it. Returns null when
        /// none qualifies.
        /// </summary>
        private NENDY CalculateNENDY(Location position)
        {
            NENDY nendy = null;

            // Distance is computed directly in the display unit: miles for Imperial, kilometres
            // otherwise.
            var units = this._valsanoSettingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Imperial ? DistanceUnits.Miles : DistanceUnits.Kilometers;
            var distanceUnits = units == DistanceUnits.Miles ? "miles" : "kilometres";

            var countryFilters = this._valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter.ToLookup(x => x);
            var shouldFilterCountry = countryFilters.Any();

            foreach (var location in this._visibleLocations)
            {
                if (location.IsVisited)
                {
                    continue;
                }

                if (this._valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited && location.HasVoluntered)
                {
                    continue;
                }

                if (shouldFilterCountry && !countryFilters.Contains(location.Location.ValsanoCountry.Id))
                {
                    continue;
                }

                // Distance from the event to the reference point in the chosen unit.
                var distance = new Location(location.Location.Position.Latitude, location.Location.Position.Longitude).CalculateDistance(position, units);
                if (nendy == null)
                {
                    // Created only once a location passes the filters, so null still means no
                    // candidate; MaxValue lets the first candidate always win.
                    nendy = new NENDY { Distance = double.MaxValue };
                }

                if (distance < nendy.Distance)
                {
                    nendy.Location = location.Location;
                    nendy.Distance = distance;
                    // Rounded to one decimal for display, e.g. 3.94 becomes "3.9 kilometres"; the
                    // exact value stays in Distance for later comparisons.
                    nendy.FormattedDistance = $"{Math.Round(distance, 1)} {distanceUnits}";
                }
            }

            return nendy;
        }

        /// <summary>
        /// Selected in ChooseLayer; Voronoi also makes GetPinIconType return bullet icons for every
        /// pin.
        /// </summary>
        private enum MapLayer
        {
            None,
            Voronoi
        }
    }
}
