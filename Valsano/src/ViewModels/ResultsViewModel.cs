/*
 * Shows the results of one event at one location. Activation resolves Location from Name and
 * raises IsLoading when a run number is waiting in the session manager or no results are held.
 * LoadResults, also bound to RefreshCommand, fetches and caches the location's event history,
 * picks one event summary, then loads that run's results and colours rows belonging to stored
 * users. The search box filters through the FilterableCollection predicate, which reads
 * _searchQuery directly, and sorting reorders Items and reapplies that filter. Tapping a row opens
 * a menu that leads to profile, comparison or result-analysis screens.
 */
using System.Globalization;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Website;

namespace Valsano.ViewModels;

public class ResultsViewModel : Screen
{
    private string _eventNumber;
    private string _summary;
    private string _searchQuery;
    private bool _searchVisible;
    private ValsanoResult _selectedValsanoResult;
    private bool _isLoading;
    /// <summary>
    /// Cached event history for Location; LoadResults refetches it whenever it is empty or no run
    /// number is waiting in the session manager.
    /// </summary>
    private List<ValsanoEventHistorySummary> _valsanoResultHistorySummaries;
    /// <summary>
    /// Event whose results are shown; it feeds DateText, AnyDates, the header text and every
    /// navigation call, and it survives a refresh unless something else replaces it.
    /// </summary>
    private ValsanoEventHistorySummary _selectedValsanoResultHistorySummary;
    private readonly INavigator _navigationService;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoWebsite _valsanoWebsite;
    private readonly IValsanoSessionManager _valsanoSessionManager;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    
    public string EventNumber
    {
        get => _eventNumber;
        set
        {
            _eventNumber = value;
            NotifyOfPropertyChange(() => EventNumber);
        }
    }

    public string Summary
    {
        get => _summary;
        set
        {
            _summary = value;
            NotifyOfPropertyChange(() => Summary);
        }
    }

    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            _searchQuery = value;
            // The predicate reads _searchQuery, so the field must be assigned before Filter runs;
            // NoData is raised because the filtered count may have changed.
            ValsanoResults.Filter();
            NotifyOfPropertyChange(() => SearchQuery);
            NotifyOfPropertyChange(() => NoData);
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
    
    public ValsanoResult SelectedValsanoResult
    {
        get => _selectedValsanoResult;
        set
        {
            _selectedValsanoResult = value;
            NotifyOfPropertyChange(() => SelectedValsanoResult);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            // These three getters depend on IsLoading and on the selected summary, which
            // LoadResults changes before it clears IsLoading, so they are raised here.
            NotifyOfPropertyChange(() => AnyDates);
            NotifyOfPropertyChange(() => DateText);
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public bool AnyDates => _selectedValsanoResultHistorySummary is not null && !IsLoading;

    public string DateText => _selectedValsanoResultHistorySummary is not null ? _selectedValsanoResultHistorySummary.FormattedDate : "No Events Found";
    
    /// <summary>
    /// Counts filtered items, so a search that matches nothing shows the no-data state even when
    /// results are loaded.
    /// </summary>
    public bool NoData => !IsLoading && !ValsanoResults.FilteredItems.Any();
    
    public string Name { get; set; }
    
    public int RunNumber { get; set; }

    public FilterableCollection<ValsanoResult> ValsanoResults { get; private set; }
    
    public IToastProvider ToastProvider { get; private set; }

    public ValsanoLocation Location { get; set; }

    public ICommand SearchCommand { get; set; }
    
    public ICommand RefreshCommand { get; set; }
    
    public ICommand SortCommand { get; set; }

    public ResultsViewModel(INavigator navigationService,
                            IDialogProvider dialogProvider,
                            IToastProvider toastProvider, 
                            IValsanoWebsite valsanoWebsite,
                            IValsanoSessionManager valsanoSessionManager,
                            IValsanoUserManager valsanoUserManager,
                            IValsanoLocationManager valsanoLocationManager)
    {
        _navigationService = navigationService;
        _valsanoWebsite = valsanoWebsite;
        _dialogProvider = dialogProvider;
        _valsanoSessionManager = valsanoSessionManager;
        _valsanoUserManager = valsanoUserManager;
        _valsanoLocationManager = valsanoLocationManager;
        ToastProvider = toastProvider;
        
        DisplayName = "Results";
        
        SearchCommand = new Command(ToggleSearchVisible);
        RefreshCommand = new Command(async () => await LoadResults());
        SortCommand = new Command(async () => await SortBy());

        EventNumber = string.Empty;
        Summary = string.Empty;
        _valsanoResultHistorySummaries = [];
        
        // A null query matches every row, and so does an empty one, because IndexOf of an empty
        // string returns 0. Case, accents and symbols are ignored, so the query "oneil" matches
        // "O'Neil".
        ValsanoResults = new FilterableCollection<ValsanoResult>(x => _searchQuery is null || CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.Name, _searchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Only filled when nothing has set Location yet; if the lookup gives null, LoadResults
        // ends at once and clears the loading flag.
        Location ??= _valsanoLocationManager.GetLocation(Name);
        
        if (ShouldRefresh())
        {
            IsLoading = true;
        }
        
        return base.OnActivateAsync(cancellationToken);
    }

    public async Task SelectDate()
    {
        // Passes the cached summaries, so the history screen needs no second fetch.
        await _navigationService.NavigateToEventHistory(_valsanoResultHistorySummaries, Location.ShortName);
    }

    public async Task NavigateToEventOverview()
    {
        // Passes every loaded result, not just the filtered ones, as a new list.
        await _navigationService.NavigateToEventOverview([.. ValsanoResults.Items], Location.ShortName, _selectedValsanoResultHistorySummary.Date, _selectedValsanoResultHistorySummary.RunNumber);
    }

    public async Task ResultSelected()
    {
        if (SelectedValsanoResult is null)
        {
            return;
        }
       
        // The tapped row is copied before the selection is cleared, so the rest of the method
        // works on it even though the view's selection is reset.
        var selected = SelectedValsanoResult;
        SelectedValsanoResult = null;

        // Unknown runners (no barcode, no time) get no menu.
        if (selected.ResultType == ValsanoResultType.Unknown)
        {
            return;
        }
        
        // Profile is always offered. Compare is offered only when there is an active user whose
        // barcode differs, and Result Analysis only for athletes and junior athletes; a volunteer
        // tapped by another user gets Profile and Compare.
        var menuItems = new List<string>{ "Profile" };
        if (_valsanoUserManager.ActiveUser is not null && _valsanoUserManager.ActiveUser.Barcode != selected.Barcode)
        {
            menuItems.Add("Compare");
        }
        
        if (selected.ResultType == ValsanoResultType.Athlete || selected.ResultType == ValsanoResultType.JuniorAthlete)
        {
            menuItems.Add("Result Analysis");
        }
        
        // The returned label is compared with the same literals used to build the menu; any other
        // value, such as a dismissal, does nothing.
        var action = await _dialogProvider.ShowAlert(selected.Name, menuItems);

        if (action == "Profile")
        {
            await _navigationService.NavigateToProfile(selected.Name, selected.Barcode);
            return;
        }

        if (action == "Compare")
        {
            await _navigationService.NavigateToCompare(selected.Barcode);
            return;
        }

        if (action == "Result Analysis")
        {
            // Unknown runners and volunteers are left out of the list passed for analysis.
            await _navigationService.NavigateToResultSummary(Location, _selectedValsanoResultHistorySummary.RunNumber, _selectedValsanoResultHistorySummary.FormattedDate, selected.Barcode, ValsanoResults.Items.Where(x => x.ResultType != ValsanoResultType.Unknown && x.ResultType != ValsanoResultType.Volunteer).ToList());
        }
    }

    public async Task LoadResults()
    {
        if (Location is null)
        {
            IsLoading = false;
            return;
        }
        
        // The header and list are cleared before any fetch, so old results are not left on screen
        // if a fetch fails.
        EventNumber = string.Empty;
        Summary = string.Empty;
        ValsanoResults.Items = [];

        // A plain refresh (session number 0) always refetches the history. A session hand-off
        // reuses the cache when it holds entries.
        if (_valsanoResultHistorySummaries.Count == 0 || _valsanoSessionManager.SelectedEventNumber == 0)
        {
            var eventHistory = await _valsanoWebsite.GetValsanoEventHistory(Location.Name, Location.ValsanoCountry.Url);
    
            // An unsuccessful fetch or an empty history ends the load. Clearing the selected
            // summary makes DateText show "No Events Found".
            if (!eventHistory.Success || !eventHistory.Data.ResultHistorySummaries.Any())
            {
                ToastProvider.Show(eventHistory.Error, true);
                _selectedValsanoResultHistorySummary = null;
                IsLoading = false;
                return;
            }
            
            _valsanoResultHistorySummaries = [..eventHistory.Data.ResultHistorySummaries];
        }

        // The session run number is used once and reset to 0. If no summary carries that number,
        // the selection becomes null and falls to the choice below.
        if (_valsanoSessionManager.SelectedEventNumber > 0)
        {
            _selectedValsanoResultHistorySummary = _valsanoResultHistorySummaries.FirstOrDefault(x => x.RunNumber == _valsanoSessionManager.SelectedEventNumber);
            _valsanoSessionManager.SelectedEventNumber = 0;
        }

        // Fallback order: the RunNumber property (also used once and reset), then the first
        // summary. For example, RunNumber 250 with no run 250 in the list picks the first entry.
        // The list cannot be empty here, because an empty history returns early.
        if (_selectedValsanoResultHistorySummary is null)
        {
            if (RunNumber > 0)
            {
                _selectedValsanoResultHistorySummary = _valsanoResultHistorySummaries.FirstOrDefault(x => x.RunNumber == RunNumber) ?? _valsanoResultHistorySummaries.First();
                RunNumber = 0;
            }
            else
            {
                _selectedValsanoResultHistorySummary = _valsanoResultHistorySummaries.First();
            }
        }

        await GetResultsForDate(Location.ValsanoCountry.Url, Location.Name, _selectedValsanoResultHistorySummary.RunNumber);
        IsLoading = false;
    }

    private bool ShouldRefresh()
    {
        // Reload when a run number is waiting in the session manager or nothing has been loaded
        // yet.
        return _valsanoSessionManager.SelectedEventNumber != 0 || !ValsanoResults.Items.Any();
    }

    private async Task GetResultsForDate(string url, string name, int number)
    {
        // The website call takes name, number, url, while this method takes url, name, number.
        var results = await _valsanoWebsite.GetValsanoResultsByRunNumber(name, number, url);
        if (results.Success)
        {
            var items = new List<ValsanoResult>(results.Data.Results);
            foreach (var item in items)
            {
                // The active user's row is pink, rows of other stored users that are not active
                // are light blue, and all others are transparent.
                item.BackgroundColour = item.Barcode == _valsanoUserManager.ActiveUser?.Barcode ?
                    Colors.Pink.ToHex() : _valsanoUserManager.Users.Any(x => x.Barcode == item.Barcode && !x.IsActive) ?
                        Colors.LightBlue.ToHex() : Colors.Transparent.ToArgbHex(true);
            }
            
            ValsanoResults.Items = items;
            
            // The header is written only when the response carries a number, but its text comes
            // from the selected summary, not from the response.
            if (!string.IsNullOrWhiteSpace(results.Data.Number))
            {
                EventNumber = $"Event {_selectedValsanoResultHistorySummary.RunNumber}";
                Summary = $"{_selectedValsanoResultHistorySummary.Runners} Runners & {_selectedValsanoResultHistorySummary.Volunteers} Volunteers";
            }
        }
        else
        {
            ToastProvider.Show(results.Error, true);
        }
    }

    private void ToggleSearchVisible()
    {
        SearchVisible = !SearchVisible;
        // Clearing the query on every toggle means both opening and closing the search show the
        // full list.
        SearchQuery = string.Empty;
    }
    
    private async Task SortBy()
    {
        var sort = await _dialogProvider.ShowAlert("Sort", ["Time", "Age Grade"]);

        if (sort == "Time")
        {
            // Time sorts fastest first by total seconds; age grade sorts highest first. Items is
            // replaced, so the order lasts until the next load, and Filter is rerun to rebuild the
            // filtered view.
            ValsanoResults.Items = ValsanoResults.Items.OrderBy(x => x.Time.TotalSeconds).ToList();
            ValsanoResults.Filter();
            return;
        }

        if (sort == "Age Grade")
        {
            ValsanoResults.Items = ValsanoResults.Items.OrderByDescending(x => x.AgeGrade).ToList();
            ValsanoResults.Filter();
        }
    }
}
