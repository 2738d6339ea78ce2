/*
 * Lets the user browse and search the locations held by the location manager, and can hand a
 * chosen one back to the previous screen. On first activation it sorts the locations that pass the
 * event-type and country filters into four status lists (live, coming soon, private, defunct) and
 * orders three of them by short name. It then builds a filterable collection whose predicate
 * combines the country or region choice, a name query and an event-number query. The status dialog
 * swaps which list is the collection's Items, while the query setters and the country dialog
 * re-run the filter, and NoResults is re-notified after each. EventTypeFilter and CountriesFilter
 * are read only on that first activation, and EventDate is also read on every event-number match.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Microsoft.Maui;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;

namespace Valsano.ViewModels
{
    public class SearchValsanosViewModel : Caliburn.Micro.Screen
    {
        /// <summary>
        /// Sentinel for "no country filter": the predicate compares against it to skip
        /// FilterByCountry, and ChooseCountryOrRegion lists it first.
        /// </summary>
        private const string AllCountriesFilter = "All Countries";
        /// <summary>
        /// Offered by ResultSelected only when AllowSelect is true; getting it back from the
        /// options dialog triggers the selection.
        /// </summary>
        private const string OptionSelect = "Select";
        /// <summary>
        /// Listed first in the region dialog; picking it filters by the whole country's name
        /// instead of a region name.
        /// </summary>
        private const string AllRegions = "All Regions";

        /// <summary>
        /// Holds AllCountriesFilter, a country name or a sub-region name, and FilterByCountry
        /// checks it against both kinds of name.
        /// </summary>
        private string _selectedCountryOrRegionName;
        private string _nameSearchQuery;
        private string _eventNumberSearchQuery;
        private string _eventNumberSearchPlaceholder;
        private ValsanoLocation _selectedResult;
        private FilterableCollection<ValsanoLocation> _valsanos;

        /// <summary>
        /// These lists stay null until the first activation, and OnActivateAsync uses a null
        /// _activeLocations as its "not loaded yet" flag, so they are built once per instance.
        /// </summary>
        private List<ValsanoLocation> _activeLocations;
        private List<ValsanoLocation> _comingSoonLocations;
        private List<ValsanoLocation> _privateLocations;
        private List<ValsanoLocation> _closedLocations;

        private readonly INavigator _navigator;
        private readonly IDialogProvider _dialogProvider;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoOptionsManager _valsanoOptionsManager;
        private readonly IValsanoSessionManager _valsanoSessionManager;

        /// <summary>
        /// Setting this does not re-filter, so ChooseCountryOrRegion calls Valsanos.Filter itself
        /// after each assignment.
        /// </summary>
        public string SelectedCountryOrRegionName
        {
            get => _selectedCountryOrRegionName;
            set
            {
                _selectedCountryOrRegionName = value;
                NotifyOfPropertyChange(() => SelectedCountryOrRegionName);
            }
        }

        /// <summary>
        /// Each change re-runs the filter straight away, so Valsanos must already exist when this
        /// is set.
        /// </summary>
        public string NameSearchQuery
        {
            get => _nameSearchQuery;
            set
            {
                _nameSearchQuery = value;
                Valsanos.Filter();
                NotifyOfPropertyChange(() => NameSearchQuery);
                NotifyOfPropertyChange(() => NoResults);
            }
        }

        /// <summary>
        /// Follows the same pattern as NameSearchQuery: each set re-filters and re-notifies
        /// NoResults, and the text is parsed as a number only inside FilterByEventNumber.
        /// </summary>
        public string EventNumberSearchQuery
        {
            get => _eventNumberSearchQuery;
            set
            {
                _eventNumberSearchQuery = value;
                Valsanos.Filter();
                NotifyOfPropertyChange(() => EventNumberSearchQuery);
                NotifyOfPropertyChange(() => NoResults);
            }
        }

        public string EventNumberSearchPlaceholder
        {
            get => _eventNumberSearchPlaceholder;
            set
            {
                _eventNumberSearchPlaceholder = value;
                NotifyOfPropertyChange(() => EventNumberSearchPlaceholder);
            }
        }

        public ValsanoLocation SelectedResult
        {
            get => _selectedResult;
            set
            {
                _selectedResult = value;
                NotifyOfPropertyChange(() => SelectedResult);
            }
        }

        /// <summary>
        /// Read through Valsanos, so it must be re-notified whenever the filter inputs or Items
        /// change.
        /// </summary>
        public bool NoResults => !Valsanos.FilteredItems.Any();

        /// <summary>
        /// Replaced once on first activation; after that only its Items and filtering change.
        /// </summary>
        public FilterableCollection<ValsanoLocation> Valsanos
        {
            get => _valsanos;
            private set
            {
                _valsanos = value;
                NotifyOfPropertyChange(() => Valsanos);
                NotifyOfPropertyChange(() => NoResults);
            }
        }

        public ICommand FilterCommand { get; set; }
        public ICommand ClearNameSearchCommand { get; set; }
        public ICommand ClearEventNumberSearchCommand { get; set; }

        /// <summary>
        /// When true, ResultSelected adds the select option, so the screen can act as a picker for
        /// the previous screen.
        /// </summary>
        public bool AllowSelect { get; set; }
        public EventType EventTypeFilter { get; set; }
        /// <summary>
        /// DateTimeOffset.MinValue, the default, drops the date from the placeholder, but the value
        /// is still passed to the event-number calculation unchanged.
        /// </summary>
        public DateTimeOffset EventDate { get; set; }
        /// <summary>
        /// An empty list lets every country through in the second branch of the activation test.
        /// </summary>
        public List<int> CountriesFilter { get; set; }

        public SearchValsanosViewModel(
            INavigator navigator,
            IDialogProvider dialogProvider,
            IValsanoLocationManager valsanoLocationManager,
            IValsanoOptionsManager valsanoOptionsManager,
            IValsanoSessionManager valsanoSessionManager
            )
        {
            _navigator = navigator;
            _dialogProvider = dialogProvider;
            _valsanoLocationManager = valsanoLocationManager;
            _valsanoOptionsManager = valsanoOptionsManager;
            _valsanoSessionManager = valsanoSessionManager;

            DisplayName = "Search";

            // Placeholder with no predicate, so the bindings that read Valsanos and NoResults have
            // an object before the first activation.
            Valsanos = new FilterableCollection<ValsanoLocation>(null);

            // Command takes a plain action, so the async lambda runs without being awaited by the
            // caller.
            FilterCommand = new Command(async () =>
            {
                await FilterResults();
            });

            ClearNameSearchCommand = new Command(() =>
            {
                NameSearchQuery = string.Empty;
            });

            ClearEventNumberSearchCommand = new Command(() =>
            {
                EventNumberSearchQuery = string.Empty;
            });
        }

        /// <summary>
        /// Later activations return early, which keeps the search text, country choice and chosen
        /// status list when the user navigates away and back.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_activeLocations != null)
            {
                return base.OnActivateAsync(cancellationToken);
            }

            EventNumberSearchPlaceholder = EventDate != DateTimeOffset.MinValue ? $"By event number on {EventDate:dd/MM/yyyy}" : "By event number";
            _activeLocations = new List<ValsanoLocation>();
            _comingSoonLocations = new List<ValsanoLocation>();
            _privateLocations = new List<ValsanoLocation>();
            _closedLocations = new List<ValsanoLocation>();

            // For example, with EventTypeFilter Valsano and CountriesFilter [3], a Valsano-type
            // location in country 3 passes through either branch; with an empty list, every
            // Valsano-type location passes through the second branch alone.
            foreach (var location in _valsanoLocationManager.Locations)
            {
                // && binds tighter than ||. So a location passes if it is a listed-country event
                // under a Valsano filter, or if it matches the type (or Both) and the country list
                // is empty or holds its country. CountriesFilter must not be null.
                if ((EventTypeFilter == EventType.Valsano && CountriesFilter.Any(y => y == location.Value.ValsanoCountry.Id))
                    || (EventTypeFilter == EventType.All || location.Value.ValsanoType == EventTypeFilter)
                    && (!CountriesFilter.Any() || CountriesFilter.Any(y => y == location.Value.ValsanoCountry.Id)))
                {
                    // Statuses other than these four are dropped, and the else-if chain puts each
                    // location in at most one list.
                    if (location.Value.Status == LocationStatus.Live)
                    {
                        _activeLocations.Add(location.Value);
                    }
                    else if (location.Value.Status == LocationStatus.ComingSoon)
                    {
                        _comingSoonLocations.Add(location.Value);
                    }
                    else if (location.Value.Status == LocationStatus.Private)
                    {
                        _privateLocations.Add(location.Value);
                    }
                    else if (location.Value.Status == LocationStatus.Defunct)
                    {
                        _closedLocations.Add(location.Value);
                    }
                }
            }

            // The coming-soon list keeps the manager's order, while the other three are sorted by
            // ShortName.
            _activeLocations = _activeLocations.OrderBy(x => x.ShortName).ToList();
            _privateLocations = _privateLocations.OrderBy(x => x.ShortName).ToList();
            _closedLocations = _closedLocations.OrderBy(x => x.ShortName).ToList();

            // Starting at the sentinel makes the predicate's first check skip country filtering.
            SelectedCountryOrRegionName = AllCountriesFilter;

            // The predicate reads the properties each time Filter runs rather than when it is
            // built. Its checks run in order (country, name, event number) and stop at the first
            // failure; a blank query turns its check off, so with no filters set every item in
            // Items passes.
            Valsanos = new FilterableCollection<ValsanoLocation>(x =>
            {
                if (SelectedCountryOrRegionName != AllCountriesFilter && !FilterByCountry(x))
                {
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(NameSearchQuery) && !FilterByName(x))
                {
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(EventNumberSearchQuery) && !FilterByEventNumber(x))
                {
                    return false;
                }

                return true;
            })
            { Items = _activeLocations };

            return base.OnActivateAsync(cancellationToken);
        }

        private bool FilterByCountry(ValsanoLocation location)
        {
            // A location matches if its country name or its sub-region's name equals the
            // selection; when SubRegion is null, only the country name is compared.
            return location.ValsanoCountry.Name == SelectedCountryOrRegionName || location.SubRegion?.Name == SelectedCountryOrRegionName;
        }

        private bool FilterByName(ValsanoLocation location)
        {
            // Culture-invariant substring search that ignores case, accents and symbols, so the
            // query "st johns" finds a ShortName of "St. John's".
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(location.ShortName, NameSearchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0;
        }

        private bool FilterByEventNumber(ValsanoLocation location)
        {
            // Locations without run-number stats never match, whatever the query.
            if (!location.Stats.RunNumberAvailable)
            {
                return false;
            }

            // TryParse leaves eventNumber at 0 on failure, so non-numeric text is compared against
            // 0.
            int.TryParse(EventNumberSearchQuery, out var eventNumber);
            // Compares with the next event number the calculator derives for EventDate, not with
            // any past event number.
            return EventNumberCalculator.CalculateNextEventNumber(location, EventDate) == eventNumber;
        }

        public async Task ResultSelected()
        {
            if (SelectedResult == null)
            {
                return;
            }

            // SelectedResult is cleared before awaiting the dialog, so the list shows no lingering
            // selection and the same item can be picked again.
            var result = SelectedResult;
            SelectedResult = null;

            var customOptions = new List<string>();
            if (AllowSelect)
            {
                customOptions.Add(OptionSelect);
            }

            // The options dialog is titled with the location's name; any answer other than the
            // select option does nothing here.
            var option = await _valsanoOptionsManager.ShowOptions(result.Name, customOptions);
            if (option == OptionSelect)
            {
                // The location's Id is stored as the session's selected event number before going
                // back, so the previous screen can read the pick.
                _valsanoSessionManager.SelectedEventNumber = result.Id;
                await _navigator.GoBack(true);
            }
        }

        /// <summary>
        /// Runs as two dialogs, country first and then that country's regions, and re-filters only
        /// after a valid choice.
        /// </summary>
        public async Task ChooseCountryOrRegion()
        {
            var countries = _valsanoLocationManager.Countries.Select(x => x.Name).ToList();
            countries.Insert(0, AllCountriesFilter);
            var furtherResult = await _dialogProvider.ShowAlert("Filter by country", countries);
            // A cancelled dialog or an answer not in the list leaves the current filter unchanged.
            if (furtherResult == null || !countries.Contains(furtherResult))
            {
                return;
            }

            if (furtherResult == AllCountriesFilter)
            {
                SelectedCountryOrRegionName = furtherResult;
                Valsanos.Filter();
                CheckIfAnyResults();
                return;
            }

            var country = _valsanoLocationManager.Countries.First(x => x.Name == furtherResult);
            var regions = country.SubRegions.Select(x => x.Name).ToList();
            regions.Insert(0, AllRegions);

            var regionResult = await _dialogProvider.ShowAlert("Select a region", regions);
            if (regionResult == null || !regions.Contains(regionResult))
            {
                return;
            }

            var isAllRegions = regionResult == AllRegions;
            // Choosing all regions stores the country name, which FilterByCountry matches against
            // ValsanoCountry.Name.
            SelectedCountryOrRegionName = isAllRegions ? furtherResult : regionResult;
            Valsanos.Filter();
            CheckIfAnyResults();
        }

        public async Task FilterResults()
        {
            // Any answer other than the four labels, such as a cancel, leaves Items unchanged.
            var result = await _dialogProvider.ShowAlert("Filter by", new[] { "Active", "Coming Soon", "Private", "Closed" });

            if (result == "Active")
            {
                Valsanos.Items = _activeLocations;
            }
            else if (result == "Coming Soon")
            {
                Valsanos.Items = _comingSoonLocations;
            }
            else if (result == "Private")
            {
                Valsanos.Items = _privateLocations;
            }
            else if (result == "Closed")
            {
                Valsanos.Items = _closedLocations;
            }

            CheckIfAnyResults();
        }

        /// <summary>
        /// NoResults has no backing field, so this notification is the only way the view learns the
        /// result count changed.
        /// </summary>
        private void CheckIfAnyResults()
        {
            NotifyOfPropertyChange(() => NoResults);
        }
    }
}
