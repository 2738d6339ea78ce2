/*
 * Loads weekly attendance statistics for one country or for all countries and builds three line
 * charts from them. _selectedCountryCode picks the scope: 0 means global, and any other value is a
 * country Id sent to GetStatistics. Activation and ChooseCountry only set IsLoading; the fetch
 * itself happens in LoadStatistics, which RefreshCommand runs. _items keeps the last successful
 * result, and the expand commands chart its full history.
 */
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Maui.Core.Extensions;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Website;

namespace Valsano.ViewModels;

public class StatisticsViewModel : Screen
{
    private string _selectedCountry;
    private LineChartConfig _athleteChartConfig;
    private LineChartConfig _volunteerChartConfig;
    private LineChartConfig _eventChartConfig;
    public string _latestDate;
    private bool _isLoading;
    private bool _noData;
    private List<ValsanoCountry> _allCountries;
    private const string _global = "Global";
    private List<ValsanoWeeklyAttendance> _items;
    /// <summary>
    /// 0 for the global scope, otherwise the Id of the chosen country.
    /// </summary>
    private int _selectedCountryCode;

    private readonly IValsanoWebsite _valsanoWebsite;
    private readonly IToastProvider _toastProvider;
    private readonly INavigator _navigator;
    private readonly IValsanoLocationManager _locationManager;
    private readonly IDialogProvider _dialogProvider;

    public string SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            _selectedCountry = value;
            NotifyOfPropertyChange(() => SelectedCountry);
        }
    }

    public LineChartConfig AthleteChartConfig
    {
        get => _athleteChartConfig;
        set
        {
            _athleteChartConfig = value;
            NotifyOfPropertyChange(() => AthleteChartConfig);
        }
    }

    public LineChartConfig VolunteerChartConfig
    {
        get => _volunteerChartConfig;
        set
        {
            _volunteerChartConfig = value;
            NotifyOfPropertyChange(() => VolunteerChartConfig);
        }
    }

    public LineChartConfig EventChartConfig
    {
        get => _eventChartConfig;
        set
        {
            _eventChartConfig = value;
            NotifyOfPropertyChange(() => EventChartConfig);
        }
    }

    public string LatestDate
    {
        get => _latestDate;
        set
        {
            _latestDate = value;
            NotifyOfPropertyChange(() => LatestDate);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    public bool NoData
    {
        get => _noData;
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public ICommand RefreshCommand { get; set; }
    public ICommand ExpandAthletesChartCommand { get; set; }
    public ICommand ExpandVolunteersChartCommand { get; set; }
    public ICommand ExpandEventsChartCommand { get; set; }

    public StatisticsViewModel(IValsanoWebsite valsanoWebsite, IToastProvider toastProvider, INavigator navigator, IValsanoLocationManager locationManager, IDialogProvider dialogProvider)
    {
        _valsanoWebsite = valsanoWebsite;
        _toastProvider = toastProvider;
        _navigator = navigator;
        _locationManager = locationManager;
        _dialogProvider = dialogProvider;

        DisplayName = "Statistics";
        RefreshCommand = new Command(async () => await LoadStatistics());
        ExpandAthletesChartCommand = new Command(async () => await ExpandAthletesChart());
        ExpandVolunteersChartCommand = new Command(async () => await ExpandVolunteersChart());
        ExpandEventsChartCommand = new Command(async () => await ExpandEventsChart());
        // Starting with an empty list makes ShouldRefresh true until a load returns data.
        _items = [];
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if(SelectedCountry == null)
        {
            _allCountries = _locationManager.Countries.Where(x => x.IsActive).ToList();
            SelectedCountry = _global;
            _selectedCountryCode = 0;
        }

        // Flags loading only while no statistics are held; it does not fetch anything itself.
        if(ShouldRefresh())
        {
            IsLoading = true;
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task ChooseCountry()
    {
        var names = new List<string> { _global };
        names.AddRange(_allCountries.Select(x => x.Name));
        var selected = await _dialogProvider.ShowAlert("Country", names);

        if (!string.IsNullOrWhiteSpace(selected))
        {
            if(selected == _global)
            {
                SelectedCountry = _global;
                _selectedCountryCode = 0;
            }
            else
            {
                var country = _allCountries.First(x => x.Name == selected);
                SelectedCountry = country.Name;
                _selectedCountryCode = country.Id;
            }

            // Only marks the view as loading; the data for the new scope comes from the next
            // LoadStatistics call.
            IsLoading = true;
        }
    }

    public async Task LoadStatistics()
    {
        NoData = false;
        var response = await _valsanoWebsite.GetStatistics(_selectedCountryCode);

        if (response.Success)
        {
            // Uses the newest entry's date, or "Unknown" when the list is empty.
            LatestDate = $"Last updated on {response.Data.WeeklyAttendance.LastOrDefault()?.FormattedDate ?? "Unknown"}";
            _items = response.Data.WeeklyAttendance;
            // Keeps at most the last ten weeks: with 25 entries it skips 15 and takes entries 15
            // to 24, and with 4 it skips none.
            var recent = _items.Skip(Math.Max(0, _items.Count - 10)).Take(10).ToList();

            AthleteChartConfig = new LineChartConfig
            {
                Items = recent.Select(x => new LineChartItem { Value = x.Athletes, XLabel = $"{Math.Round(x.Athletes / 1000d)}k" }),
                YAxisLabeler = value => ""
            };

            VolunteerChartConfig = new LineChartConfig
            {
                Items = recent.Select(x => new LineChartItem { Value = x.Volunteers, XLabel = $"{Math.Round(x.Volunteers / 1000d)}k" }),
                YAxisLabeler = value => ""
            };

            EventChartConfig = new LineChartConfig
            {
                Items = recent.Select(x => new LineChartItem { Value = x.Events, XLabel = x.Events.ToString("N0") }),
                YAxisLabeler = value => ""
            };
        }
        else
        {
            // On failure the old _items and charts remain; only NoData and the toast report the
            // error.
            NoData = true;
            _toastProvider.Show(response.Error, true);
        }

        // Cleared on both paths so the loading state never stays on after a call.
        IsLoading = false;
    }

    private async Task ExpandAthletesChart()
    {
        // Charts every stored week, not just the recent ten, with each point labelled by its
        // dd/MM/yyyy date.
        var items = _items.Select(x => new LineChartItem { Value = x.Athletes, XLabel = x.Date.ToString("dd/MM/yyyy") }).ToList();
        await _navigator.NavigateToLineChart("Global Athletes Per Week", items, value => value.ToString());
    }

    private async Task ExpandVolunteersChart()
    {
        var items = _items.Select(x => new LineChartItem { Value = x.Volunteers, XLabel = x.Date.ToString("dd/MM/yyyy") }).ToList();
        await _navigator.NavigateToLineChart("Global Volunteers Per Week", items, value => value.ToString());
    }

    private async Task ExpandEventsChart()
    {
        var items = _items.Select(x => new LineChartItem { Value = x.Events, XLabel = x.Date.ToString("dd/MM/yyyy") }).ToList();
        await _navigator.NavigateToLineChart("Global Events Per Week", items, value => value.ToString());
    }

    private bool ShouldRefresh()
    {
        // True while nothing is held, including after a successful load that returned no weeks.
        return _items == null || !_items.Any();
    }
}
