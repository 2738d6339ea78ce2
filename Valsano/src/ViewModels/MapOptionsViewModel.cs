/*
 * A Caliburn.Micro screen that lets the user edit map display options and build a list of location
 * filter tags. The five boolean toggles read and write the persisted map settings directly, while
 * the country filter and theme are held as display strings and written to settings only when the
 * user picks them from a dialog. Activation copies the session's map tags into Tags and derives
 * the display strings from settings, and deactivation saves settings. AddFilter and RemoveTag
 * change Tags and then hand the collection back to the session manager, so the map sees each
 * change.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;

namespace Valsano.ViewModels
{
    public class MapOptionsViewModel : Screen
    {
        /// <summary>
        /// Sentinel placed first in the region list; choosing it tags the whole country and drops
        /// that country's sub-region tags.
        /// </summary>
        private const string AllRegions = "All Regions";
        /// <summary>
        /// Shown when no country id is stored or the stored id matches no country, and choosing it
        /// clears the stored id list.
        /// </summary>
        private const string AllCountriesFilter = "All Countries";

        /// <summary>
        /// Holds the country's display name; the country id itself lives in the map settings.
        /// </summary>
        private string _nendyCountryFilter;
        private string _mapTheme;
        /// <summary>
        /// Read directly inside the laps, elevation and terrain branches to hide tag ids that are
        /// already applied.
        /// </summary>
        private ObservableCollection<LocationTag> _tags;
        private readonly IValsanoSessionManager _valsanoSessionManager;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IDialogProvider _dialogProvider;

        public bool ShowVisited
        {
            // There is no backing field here, so the value is held only in the in-memory settings
            // until OnDeactivateAsync calls Save; the other toggles below follow the same pattern.
            get { return _valsanoSettingsManager.Settings.MapSettings.ShowVisitedEvents; }
            set
            {
                _valsanoSettingsManager.Settings.MapSettings.ShowVisitedEvents = value;
                NotifyOfPropertyChange(() => ShowVisited);
            }
        }

        public bool ShowNotVisited
        {
            get { return _valsanoSettingsManager.Settings.MapSettings.ShowNotVisitedEvents; }
            set
            {
                _valsanoSettingsManager.Settings.MapSettings.ShowNotVisitedEvents = value;
                NotifyOfPropertyChange(() => ShowNotVisited);
            }
        }

        public bool ShowCancellations
        {
            get { return _valsanoSettingsManager.Settings.MapSettings.ShowCancellations; }
            set
            {
                _valsanoSettingsManager.Settings.MapSettings.ShowCancellations = value;
                NotifyOfPropertyChange(() => ShowCancellations);
            }
        }

        public bool ShowPlannedEvents
        {
            get { return _valsanoSettingsManager.Settings.MapSettings.ShowPlannedEvents; }
            set
            {
                _valsanoSettingsManager.Settings.MapSettings.ShowPlannedEvents = value;
                NotifyOfPropertyChange(() => ShowPlannedEvents);
            }
        }

        public bool ShowVolunteeredOnlyAsVisited
        {
            get { return _valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited; }
            set
            {
                _valsanoSettingsManager.Settings.MapSettings.ShowVolunteeredOnlyAsVisited = value;
                NotifyOfPropertyChange(() => ShowVolunteeredOnlyAsVisited);
            }
        }

        public string NENDYCountryFilter
        {
            get { return _nendyCountryFilter; }
            set
            {
                _nendyCountryFilter = value;
                NotifyOfPropertyChange(() => NENDYCountryFilter);
            }
        }

        public string MapTheme
        {
            get { return _mapTheme; }
            set
            {
                _mapTheme = value;
                NotifyOfPropertyChange(() => MapTheme);
            }
        }

        public ObservableCollection<LocationTag> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                NotifyOfPropertyChange(() => Tags);
            }
        }

        /// <summary>
        /// Bound to tag taps; the tapped item arrives as the command parameter of RemoveTag.
        /// </summary>
        public ICommand TagTappedCommand { get; set; }

        public ICommand NENDYCountryFilterCommand { get; set; }

        public ICommand MapThemeCommand { get; set; }

        /// <summary>
        /// When null, AddFilter leaves out the distance option because a distance filter needs a
        /// position to measure from.
        /// </summary>
        public Position UserPosition { get; set; }

        public MapOptionsViewModel(
            IValsanoSessionManager valsanoSessionManager,
            IValsanoSettingsManager valsanoSettingsManager,
            IValsanoLocationManager valsanoLocationManager,
            IDialogProvider dialogProvider)
        {
            _valsanoSessionManager = valsanoSessionManager;
            _valsanoSettingsManager = valsanoSettingsManager;
            _valsanoLocationManager = valsanoLocationManager;
            _dialogProvider = dialogProvider;

            DisplayName = "Map Options";

            TagTappedCommand = new Command(RemoveTag);

            NENDYCountryFilterCommand = new Command(async () => await ChooseNENDYCountryFilter());

            MapThemeCommand = new Command(async () => await ChooseMapTheme());
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A new ObservableCollection is built from the session tags, so the UI gets change
            // notifications; the session only sees later edits because AddFilter and RemoveTag
            // assign Tags back to it.
            Tags = new ObservableCollection<LocationTag>(_valsanoSessionManager.MapTags);

            // Settings store a list of country ids, but only the first is used. For example, a
            // stored [44] shows the name of the country whose Id is 44, or All Countries if no
            // country has that id.
            if (_valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter.Any())
            {
                var country = _valsanoLocationManager.Countries.FirstOrDefault(x =>
                    x.Id == _valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter.First());

                NENDYCountryFilter = country?.Name ?? AllCountriesFilter;
            }
            else
            {
                NENDYCountryFilter = AllCountriesFilter;
            }

            // The enum name is the text shown to the user; ChooseMapTheme parses the same name
            // back into a Theme.
            MapTheme = Enum.GetName(_valsanoSettingsManager.Settings.MapSettings.Theme);

            return base.OnActivateAsync(cancellationToken);
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Persists any toggle, country filter or theme change made while the screen was open.
            _valsanoSettingsManager.Save();

            return base.OnDeactivateAsync(close, cancellationToken);
        }

        public async Task AddFilter()
        {
            // Every distinct tag across all locations, ordered by id; the laps, elevation and
            // terrain branches use it to turn a chosen label back into its id, taking the first id
            // in this order whose label matches.
            var allOptions = _valsanoLocationManager.Locations.SelectMany(x => x.Value.Tags).DistinctBy(x => x.Id)
                .OrderBy(x => x.Id).ToList();

            var options = new List<string>
            {
                "Event name starts with",
                "Event name contains",
                "Event Number",
                "Dog friendly",
                "Dogs prohibited",
                "Buggy / pram friendly",
                "Toilets",
                "Number of laps",
                "Elevation",
                "Terrain",
                "Country or region",
                "Average attendance",
                "Start time"
            };

            if (UserPosition != null)
            {
                options.Add("Max distance from me");
            }
            
            // If the answer matches no branch, for example when the menu is dismissed, nothing is
            // added, but Tags is still written back to the session at the end.
            var choice = await _dialogProvider.ShowAlert("Filter by", options);

            if (choice == "Event name starts with")
            {
                var results = await _dialogProvider.ShowPrompt("Event name starts with", "e.g A or A, B, C", "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Default, string.Empty);

                if(!string.IsNullOrWhiteSpace(results))
                {
                    // Example: "A, B, ,C" gives A, B and C; entries that are blank after trimming
                    // are dropped.
                    var splitResults = results.Split(',').Select(x => x.Trim()).Where(x=> !string.IsNullOrWhiteSpace(x));

                    if(splitResults.Count() > 0)
                    {
                        Tags.Add(LocationFilters.GetStartsWithFilter(splitResults));
                    }
                }
            }
            else if (choice == "Event name contains")
            {
                var results = await _dialogProvider.ShowPrompt("Event name contains", "e.g East or East, West", "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Default, string.Empty);

                if (!string.IsNullOrWhiteSpace(results))
                {
                    var splitResults = results.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x));

                    if (splitResults.Count() > 0)
                    {
                        Tags.Add(LocationFilters.GetContainsFilter(splitResults));
                    }
                }
            }
            else if (choice == "Event Number")
            {
                var results = await _dialogProvider.ShowPrompt("Event Number", "e.g 56 or 56, 57, 58", "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Default, string.Empty);

                if (!string.IsNullOrWhiteSpace(results))
                {
                    // ParseInt returns -1 for non-numbers, so the x > 0 check drops bad text along
                    // with zero and negative values. For example, "56, x, 0, 57" gives 56 and 57.
                    var splitResults = results.Split(',').Select(x => ParseInt(x.Trim())).Where(x => x > 0);

                    if (splitResults.Count() > 0)
                    {
                        // The default text is the date DateParser.NextDayOfWeek returns for
                        // Saturday, formatted the same way the parse below expects.
                        var dateResult = await _dialogProvider.ShowPrompt("Choose Date", "DD/MM/YYYY", "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Default,
                            DateParser.NextDayOfWeek(DateTime.Now, DayOfWeek.Saturday).ToString("dd/MM/yyyy"));

                        // The text must match dd/MM/yyyy exactly under the invariant culture. A
                        // bad format or a date before today adds no tag and shows no message.
                        if (DateTime.TryParseExact(dateResult, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        {
                            if (date.Date >= DateTime.Now.Date)
                            {
                                Tags.Add(LocationFilters.GetEventNumberFilter(splitResults, date));
                            }
                        }
                    }
                }
            }
            else if (choice == "Dog friendly")
            {
                // The amenity filters use fixed ids and have no duplicate check, so picking one
                // twice adds it twice.
                Tags.Add(new LocationTag { Id = "Dogs-Y", Label = "Dog friendly" });
            }
            else if (choice == "Dogs prohibited")
            {
                Tags.Add(new LocationTag { Id = "Dogs-N", Label = "Dogs prohibited" });
            }
            else if (choice == "Buggy / pram friendly")
            {
                Tags.Add(new LocationTag { Id = "Buggies-Y", Label = "Buggy / pram friendly" });
            }
            else if (choice == "Toilets")
            {
                Tags.Add(new LocationTag { Id = "Toilets-Y", Label = "Toilets" });
            }
            else if (choice == "Number of laps")
            {
                // Only lap tags whose ids are not already applied are offered; the picked label is
                // then mapped back to an id through allOptions.
                var laps = allOptions.Where(x => x.Id.StartsWith("Laps") && !_tags.Any(y => y.Id == x.Id))
                    .Select(x => x.Label);

                choice = await _dialogProvider.ShowAlert("Number of laps", laps);

                if (choice != null)
                {
                    Tags.Add(new LocationTag {Id = allOptions.First(x=> x.Label == choice).Id, Label = choice});
                }
            }
            else if (choice == "Elevation")
            {
                var elevation = allOptions.Where(x => x.Id.StartsWith("Ele") && !_tags.Any(y => y.Id == x.Id))
                    .Select(x => x.Label);

                choice = await _dialogProvider.ShowAlert("Elevation", elevation);

                if (choice != null)
                {
                    Tags.Add(new LocationTag { Id = allOptions.First(x => x.Label == choice).Id, Label = choice });
                }
            }
            else if (choice == "Terrain")
            {
                var terrain = allOptions.Where(x => x.Id.StartsWith("Ter") && !_tags.Any(y => y.Id == x.Id))
                    .Select(x => x.Label);

                choice = await _dialogProvider.ShowAlert("Terrain", terrain);

                if (choice != null)
                {
                    Tags.Add(new LocationTag { Id = allOptions.First(x => x.Label == choice).Id, Label = choice });
                }
            }
            else if (choice == "Country or region")
            {
                // Countries whose name already appears as a tag label are hidden. The query is
                // lazy, so the Contains check below runs against the current Tags again.
                var countries = _valsanoLocationManager.Countries.Where(x=> !Tags.Any(y=> y.Label == x.Name)).Select(x => x.Name);

                choice = await _dialogProvider.ShowAlert("Select a country", countries);

                if (choice != null && countries.Contains(choice))
                {
                    var country = _valsanoLocationManager.Countries.First(x => x.Name == choice);

                    // Sub-regions already present as tag labels are left out, the same way
                    // countries are.
                    var regions = country.SubRegions.Where(x => !Tags.Any(y => y.Label == x.Name)).Select(x => x.Name).ToList();

                    regions.Insert(0, AllRegions);

                    var region = await _dialogProvider.ShowAlert("Select a region", regions);

                    if (region != null && regions.Contains(region))
                    {
                        // Example: picking France and then All Regions gives Id "Region-France"
                        // with Label "France". Picking a sub-region named North gives
                        // "Region-North".
                        var allRegions = region == AllRegions;
                        var regionChoice = allRegions ? choice : region;

                        if (allRegions)
                        {
                            // Replaces the collection rather than removing items in place, which
                            // raises a Tags change notification; the new instance reaches the
                            // session at the end of the method.
                            Tags = new ObservableCollection<LocationTag>(Tags.Where(x => !country.SubRegions.Any(y => y.Name == x.Label)));
                        }
                        
                        Tags.Add(new LocationTag {Id = $"Region-{regionChoice}", Label = regionChoice});
                    }
                }
            }
            else if (choice == "Average attendance")
            {
                var results = await _dialogProvider.ShowPrompt("Average attendance", "Enter range in format min-max, e.g 100-300", "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Default, string.Empty);

                if (!string.IsNullOrWhiteSpace(results))
                {
                    // Example: "100-300" gives min 100 and max 300, and only the first two parts
                    // are used. Because '-' is the separator, "-5" splits into an empty part,
                    // which ParseInt turns into -1 so it is dropped, and the lone 5 is not enough
                    // to add a filter.
                    var splitResults = results.Split('-').Select(x => ParseInt(x.Trim())).Where(x => x >= 0).ToList();

                    if (splitResults.Count >= 2)
                    {
                        Tags.Add(LocationFilters.GetAttendanceFilter(splitResults[0], splitResults[1]));
                    }
                }
            }
            else if (choice == "Start time")
            {
                // Distinct start times whose hour part is not zero, sorted and keyed by their
                // hh:mm text. For example, 09:30 shows as "09:30", and the chosen key looks up the
                // TimeSpan for the filter.
                var startTimes = _valsanoLocationManager.Locations
                    .DistinctBy(x => x.Value.Stats.StartTime)
                    .Select(x => x.Value.Stats.StartTime)
                    .Where(x => x.Hours != 0)
                    .OrderBy(x => x)
                    .ToDictionary(x => x.ToString(@"hh\:mm"), x => x);

                choice = await _dialogProvider.ShowAlert("Start time", startTimes.Keys);

                if (choice != null)
                {
                    Tags.Add(LocationFilters.GetStartTimeFilter(startTimes[choice]));
                }
            }
            else if (choice == "Max distance from me")
            {
                // The prompt names the unit from the user's settings, and the same setting goes to
                // GetDistanceFilter, so the number typed is read in that unit.
                var distanceUnit = _valsanoSettingsManager.Settings.UnitsOfMeasure == UnitsOfMeasure.Imperial ? "miles" : "kilometres";

                var results = await _dialogProvider.ShowPrompt("Max distance from me", $"Enter a distance in {distanceUnit}",
                    "Cancel", "Ok", null, -1, Valsano.Common.Keyboard.Numeric, string.Empty);

                if (!string.IsNullOrWhiteSpace(results))
                {
                    // double.TryParse uses the current culture. Bad text gives -1, so it is
                    // rejected by the > 0 check along with zero.
                    var distance = ParseDouble(results);

                    if (distance > 0)
                    {
                        Tags.Add(LocationFilters.GetDistanceFilter(UserPosition, distance,
                            _valsanoSettingsManager.Settings.UnitsOfMeasure));
                    }
                }
            }

            // Runs after every branch, including cancelled ones, so the session always holds the
            // current Tags instance.
            _valsanoSessionManager.MapTags = Tags;
        }

        private void RemoveTag(object tag)
        {
            // The command parameter arrives as object; a value that is not a LocationTag becomes
            // null here.
            var locationTag = tag as LocationTag;

            Tags.Remove(locationTag);

            _valsanoSessionManager.MapTags = Tags;
        }

        /// <summary>
        /// -1 is the failure value. Callers keep only values above 0 or at least 0, so a failed
        /// parse is always discarded, and so is a literal "-1".
        /// </summary>
        private int ParseInt(string value)
        {
            if (int.TryParse(value, out var intResult))
            {
                return intResult;
            }

            return -1;
        }

        /// <summary>
        /// Mirrors ParseInt; the single caller accepts only values above 0, so -1 never becomes a
        /// distance.
        /// </summary>
        private double ParseDouble(string value)
        {
            if (double.TryParse(value, out var doubleResult))
            {
                return doubleResult;
            }

            return -1;
        }

        private async Task ChooseNENDYCountryFilter()
        {
            // Country names sorted alphabetically, with All Countries placed first so there is
            // always a way to clear the filter.
            var options = _valsanoLocationManager.Countries.Select(x => x.Name).OrderBy(x => x).ToList();
            options.Insert(0, AllCountriesFilter);
            var result = await _dialogProvider.ShowAlert("Filter NENDY to country", options);

            // Clearing stores an empty id list, which OnActivateAsync reads as All Countries.
            if (result == AllCountriesFilter)
            {
                NENDYCountryFilter = result;
                _valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter = new List<int>();
            }
            else if (result != null && _valsanoLocationManager.Countries.Any(x => x.Name == result))
            {
                NENDYCountryFilter = result;
                // Only the id of the first country with the chosen name is stored, as a
                // single-item list.
                _valsanoSettingsManager.Settings.MapSettings.NENDYCountryFilter = new List<int>
                    {_valsanoLocationManager.Countries.First(x => x.Name == result).Id};
            }
        }

        private async Task ChooseMapTheme()
        {
            // The dialog offers every name declared in the Theme enum.
            var options = Enum.GetNames(typeof (Theme));

            var result = await _dialogProvider.ShowAlert("Map theme", options);

            // The name is parsed back into a Theme; a blank result or a name that does not parse
            // leaves the current theme unchanged.
            if (!string.IsNullOrWhiteSpace(result) && Enum.TryParse<Theme>(result, out var choice))
            {
                MapTheme = result;
                _valsanoSettingsManager.Settings.MapSettings.Theme = choice;
            }
        }
    }
}
