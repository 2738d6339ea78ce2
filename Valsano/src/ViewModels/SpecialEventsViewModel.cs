/*
 * Lists locations of the selected country with their first two special events as columns, and
 * narrows that list by an event filter and a free-text search. The constructor passes the
 * collection a predicate that reads _filterOption and _searchQuery. Anything that changes either
 * field calls SpecialEvents.Filter() and then CheckForAnyEvents(), so NoResults follows the
 * visible rows. On first activation the country is chosen and the rows are built by SelectEvents.
 * Choosing another country rebuilds the rows but keeps the current filter and search text.
 */
using System.Globalization;
using System.Windows.Input;
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Models;
using PinIconType = Valsano.Common.PinIconType;
using SpecialEvent = Valsano.Models.SpecialEvent;

namespace Valsano.ViewModels;

public class SpecialEventsViewModel : Screen
{
    private ValsanoCountry _selectedCountry;
    private string _searchQuery;
    private bool _searchVisible;
    private SpecialEvent _selectedSpecialEvent;
    private bool _noResults;
    /// <summary>
    /// Active countries, filled on first activation; ChooseCountry reads it, so it needs activation
    /// to have run first.
    /// </summary>
    private IList<ValsanoCountry> _allCountries;
    /// <summary>
    /// Defaults to All, the first enum member, so a new instance shows every row.
    /// </summary>
    private FilterOption _filterOption;

    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly IValsanoSettingsManager _valsanoSettingsManager;
    private readonly IValsanoOptionsManager _valsanoOptionsManager;
    private readonly INavigator _navigator;

    public ValsanoCountry SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            _selectedCountry = value;
            NotifyOfPropertyChange(() => SelectedCountry);
        }
    }

    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            _searchQuery = value;
            SpecialEvents.Filter();
            NotifyOfPropertyChange(() => SearchQuery);
            CheckForAnyEvents();
        }
    }

    public bool SearchVisible
    {
        get => _searchVisible;
        set
        {
            _searchVisible = value;
            NotifyOfPropertyChange(() => SearchVisible);
        }
    }

    public SpecialEvent SelectedSpecialEvent
    {
        get => _selectedSpecialEvent;
        set
        {
            _selectedSpecialEvent = value;
            NotifyOfPropertyChange(() => SelectedSpecialEvent);
        }
    }

    public bool NoResults
    {
        get => _noResults;
        set
        {
            _noResults = value;
            NotifyOfPropertyChange(() => NoResults);
        }
    }

    public FilterableCollection<SpecialEvent> SpecialEvents { get; private set; }

    public ICommand SearchCommand { get; set; }
    public ICommand FilterCommand { get; set; }

    public SpecialEventsViewModel(IDialogProvider dialogProvider, IValsanoLocationManager valsanoLocationManager, IValsanoSettingsManager valsanoSettingsManager, IValsanoOptionsManager valsanoOptionsManager, INavigator navigator)
    {
        _dialogProvider = dialogProvider;
        _valsanoLocationManager = valsanoLocationManager;
        _valsanoSettingsManager = valsanoSettingsManager;
        _valsanoOptionsManager = valsanoOptionsManager;
        _navigator = navigator;

        DisplayName = "Special Events";
        SearchCommand = new Command(ToggleSearchVisible);
        FilterCommand = new Command(async () => await ShowFilters());
        // Each clause only applies when its option is chosen, so All passes every row. The search
        // is culture-invariant and ignores case, accents and symbols such as spaces and
        // punctuation, so "stann" matches a short name of "St. Anne's". An empty or null query
        // passes every row.
        SpecialEvents = new FilterableCollection<SpecialEvent>(x => (_filterOption != FilterOption.Event1 || x.SpecialEvent1Planned) && (_filterOption != FilterOption.Event2 || x.SpecialEvent2Planned) && (_filterOption != FilterOption.Any || x.AnyAvailability) && (string.IsNullOrEmpty(_searchQuery) || CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.ShortName, _searchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0));
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Only the first activation loads; later activations keep the chosen country, rows, filter
        // and search text.
        if(SelectedCountry == null)
        {
            _allCountries = _valsanoLocationManager.Countries.Where(x => x.IsActive).ToList();
            // Falls back to the country named "UK" when the saved name matches no active country;
            // First throws if that one is not active either.
            SelectedCountry = _allCountries.FirstOrDefault(x => x.Name == _valsanoSettingsManager.Settings.SelectedCountry) ?? _allCountries.First(x => x.Name == "UK");
            SelectEvents();
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task ChooseCountry()
    {
        var names = _allCountries.Select(x => x.Name);
        // The dialog result is the chosen name; blank or whitespace is treated as no choice and
        // changes nothing.
        var selected = await _dialogProvider.ShowAlert("Country", names);

        if(!string.IsNullOrWhiteSpace(selected))
        {
            SelectedCountry = _allCountries.First(x => x.Name == selected);
            // The choice is saved to settings so OnActivateAsync picks it up again next time.
            _valsanoSettingsManager.Settings.SelectedCountry = SelectedCountry.Name;
            _valsanoSettingsManager.Save();
            SelectEvents();
        }
    }

    public async Task SpecialEventSelected()
    {
        if(SelectedSpecialEvent == null)
        {
            return;
        }

        // Kept in a local because the property is cleared on the next line, before the options are
        // shown.
        var specialEvent = SelectedSpecialEvent;
        SelectedSpecialEvent = null;

        await _valsanoOptionsManager.ShowOptions(specialEvent.Name, null, null);
    }

    public async Task NavigateToMap()
    {
        // The dialog lists the selected country's special days by name, and the pick is matched
        // back by name. If nothing matches, no navigation happens.
        var names = SelectedCountry.SpecialEvents.Select(x => x.Name);
        var selected = await _dialogProvider.ShowAlert("Date", names);
        var matchingDay = SelectedCountry.SpecialEvents.FirstOrDefault(x => x.Name == selected);

        if (matchingDay != null)
        {
            // Gives one pin per available location in the country, sorted by short name. Each
            // pin's status comes from that location's event whose Date equals the chosen day's
            // Date. If there is no such event, the status is Unknown, and GetIcon then picks the
            // icon from the location type.
            var pins = _valsanoLocationManager.Locations.Where(x => !x.Value.Unavailable && x.Value.ValsanoCountry.Id == SelectedCountry.Id).OrderBy(x => x.Value.ShortName).Select(x => new BasicMapLocation { Location = x.Value, Icon = GetIcon(x.Value.Stats.SpecialEvents.FirstOrDefault(y => y.Date == matchingDay.Date)?.Status ?? SpecialEventStatus.Unknown, x.Value) }).ToList();
            // The map title is the day's name followed by its date in dd/MM/yyyy form.
            await _navigator.NavigateToBasicMap(new BasicMapNavigationArgs { DisplayName = $"{matchingDay.Name} {matchingDay.Date:dd/MM/yyyy}", Locations = pins});
        }
    }

    /// <summary>
    /// Unknown status shows a normal or junior pin by event type. Off shows the cancelled pin, and
    /// every other status, On included, maps to PinIconType.Planned.
    /// </summary>
    private PinIconType GetIcon(SpecialEventStatus status, ValsanoLocation valsanoLocation)
    {
        return status switch
        {
            SpecialEventStatus.Unknown => valsanoLocation.ValsanoType == EventType.Valsano ? PinIconType.Normal : PinIconType.Junior,
            SpecialEventStatus.Off => PinIconType.CancelledThisWeek,
            _ => PinIconType.Planned
        };
    }

    private void SelectEvents()
    {
        // Uses the same location query as NavigateToMap: available locations of the selected
        // country, ordered by short name.
        var allLocations = _valsanoLocationManager.Locations.Where(x => !x.Value.Unavailable && x.Value.ValsanoCountry.Id == SelectedCountry.Id).OrderBy(x => x.Value.ShortName);

        SpecialEvents.Items = allLocations.Select(x => 
        {
            // Only the first two entries of each location's event list become columns; missing
            // entries give null here.
            var event1 = x.Value.Stats.SpecialEvents.Count > 0 ? x.Value.Stats.SpecialEvents[0] : null;
            var event2 = x.Value.Stats.SpecialEvents.Count > 1 ? x.Value.Stats.SpecialEvents[1] : null;

            // A missing event gives a null name, an empty value and Planned false. Otherwise On
            // shows a tick, Off shows a cross, and any other status shows "?". Planned is true
            // only for On, and the Event1 and Event2 filters test it.
            return new SpecialEvent
            {
                Name = x.Value.Name,
                ShortName = x.Value.ShortName,
                SpecialEvent1Name = event1 != null ? x.Value.Stats.SpecialEvents[0].Name : null,
                SpecialEvent1Value = event1 != null ? event1.Status == SpecialEventStatus.On ? "✅" : event1.Status == SpecialEventStatus.Off ? "❌" : "?" : string.Empty,
                SpecialEvent1Planned = event1 != null && x.Value.Stats.SpecialEvents[0].Status == SpecialEventStatus.On,
                SpecialEvent2Name = event2 != null ? x.Value.Stats.SpecialEvents[1].Name : null,
                SpecialEvent2Value = event2 != null ? event2.Status == SpecialEventStatus.On ? "✅" : event2.Status == SpecialEventStatus.Off ? "❌" : "?" : string.Empty,
                SpecialEvent2Planned = event2 != null && x.Value.Stats.SpecialEvents[1].Status == SpecialEventStatus.On
            };
        }).ToList();

        CheckForAnyEvents();
    }

    private async Task ShowFilters()
    {
        // Filter labels are taken from the first row only, so they assume every location shares
        // the same event names. With no rows, both names are null and only "All" and "Any
        // Availability" are offered.
        var event1Name = SpecialEvents.Items.FirstOrDefault()?.SpecialEvent1Name;
        var event2Name = SpecialEvents.Items.FirstOrDefault()?.SpecialEvent2Name;

        var allowedFilters = new List<string>{ "All" };

        if (!string.IsNullOrWhiteSpace(event1Name))
        {
            allowedFilters.Add($"{event1Name} Availability");
        }

        if (!string.IsNullOrWhiteSpace(event2Name))
        {
            allowedFilters.Add($"{event2Name} Availability");
        }

        allowedFilters.Add("Any Availability");

        var selected = await _dialogProvider.ShowAlert("Filter", allowedFilters);

        // Matching is by label text, tested in order. If both events share a name, Event1 wins. A
        // cancelled or unmatched choice leaves _filterOption as it was, but the list is still
        // filtered again below.
        if (selected == "All")
        {
            _filterOption = FilterOption.All;
        }
        else if (selected == $"{event1Name} Availability")
        {
            _filterOption = FilterOption.Event1;
        }
        else if (selected == $"{event2Name} Availability")
        {
            _filterOption = FilterOption.Event2;
        }
        else if (selected == "Any Availability")
        {
            _filterOption = FilterOption.Any;
        }

        SpecialEvents.Filter();
        CheckForAnyEvents();
    }

    private void ToggleSearchVisible()
    {
        SearchVisible = !SearchVisible;
        // Clearing the query through its setter filters again and updates NoResults whether search
        // is being shown or hidden.
        SearchQuery = string.Empty;
    }

    private void CheckForAnyEvents()
    {
        // Checks the filtered rows, not all rows, so a filter or search that hides everything also
        // sets NoResults.
        NoResults = !SpecialEvents.FilteredItems.Any();
    }

    /// <summary>
    /// Selects which predicate clause applies: All adds no condition, Event1 and Event2 need that
    /// event planned, and Any needs the row's AnyAvailability.
    /// </summary>
    private enum FilterOption
    {
        All,
        Event1,
        Event2,
        Any
    }
}
