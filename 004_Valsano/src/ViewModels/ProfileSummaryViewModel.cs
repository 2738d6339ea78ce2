using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Messages;

namespace Valsano.ViewModels;

/// <summary>
/// First tab of the profile: the runner's name, barcode and headline figures, taken from each
/// ProfileUpdateMessage that ProfileViewModel publishes. Follow saves the runner as a friend.
/// </summary>
public class ProfileSummaryViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
{
    private string _name;
    private string _barcode;
    private string _ageCategory;
    private string _totalRuns;
    private string _totalVolunteers;
    private string _totalEvents;
    private string _pb;
    private string _bestAgeGrade;
    private string _lastRun;
    private bool _isLoading;
    private bool _hasData;
    private bool _disableFollow;
    private bool _preventRefreshMessage;
    private readonly IEventAggregator _events;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoUserManager _userManager;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    public string Barcode
    {
        get => _barcode;
        set
        {
            _barcode = value;
            NotifyOfPropertyChange(() => Barcode);
            NotifyOfPropertyChange(() => CanFollow);
        }
    }

    public string AgeCategory
    {
        get => _ageCategory;
        set
        {
            _ageCategory = value;
            NotifyOfPropertyChange(() => AgeCategory);
        }
    }

    public string TotalRuns
    {
        get => _totalRuns;
        set
        {
            _totalRuns = value;
            NotifyOfPropertyChange(() => TotalRuns);
        }
    }

    public string TotalVolunteers
    {
        get => _totalVolunteers;
        set
        {
            _totalVolunteers = value;
            NotifyOfPropertyChange(() => TotalVolunteers);
        }
    }

    public string TotalEvents
    {
        get => _totalEvents;
        set
        {
            _totalEvents = value;
            NotifyOfPropertyChange(() => TotalEvents);
        }
    }

    public string PB
    {
        get => _pb;
        set
        {
            _pb = value;
            NotifyOfPropertyChange(() => PB);
        }
    }

    public string BestAgeGrade
    {
        get => _bestAgeGrade;
        set
        {
            _bestAgeGrade = value;
            NotifyOfPropertyChange(() => BestAgeGrade);
        }
    }

    public string LastRun
    {
        get => _lastRun;
        set
        {
            _lastRun = value;
            NotifyOfPropertyChange(() => LastRun);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            NotifyOfPropertyChange(() => NoData);
        }
    }

    /// <summary>
    /// True when not loading and the last profile message carried no data.
    /// </summary>
    public bool NoData => !IsLoading && !_hasData;

    /// <summary>
    /// Following is offered unless the profile was opened with follow disabled, the barcode is
    /// unknown, or the runner is already saved.
    /// </summary>
    public bool CanFollow => !_disableFollow && !string.IsNullOrWhiteSpace(Barcode) && !_userManager.UserExists(Barcode);

    public ICommand RefreshCommand { get; set; }

    public ProfileSummaryViewModel(IEventAggregator events, IToastProvider toastProvider, IValsanoUserManager userManager)
    {
        _events = events;
        _toastProvider = toastProvider;
        _userManager = userManager;

        DisplayName = "Summary tab";
        Icon = "person_light.png";
        Label = "Summary";

        RefreshCommand = new Command(async () => await TriggerRefresh());
    }

    /// <summary>
    /// Profile messages are received only between Open and Close.
    /// </summary>
    public override void Open()
    {
        _events.SubscribeOnPublishedThread(this);
    }

    public override void Close()
    {
        _events.Unsubscribe(this);
    }

    public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
    {
        Name = message.Name;

        // A null profile marks a load in progress; the name is shown while it runs.
        if (message.Profile == null)
        {
            if (!IsLoading)
            {
                // Setting IsLoading can make the bound pull-to-refresh run RefreshCommand once;
                // that run is swallowed instead of asking for a second load.
                _preventRefreshMessage = true;
                IsLoading = true;
            }

            return Task.CompletedTask;
        }

        _disableFollow = message.DisableFollow;
        Barcode = message.Barcode;
        _hasData = message.Profile.DataAvailable;

        var valsanoner = _hasData ? message.Profile.Data : new ValsanonerDetailed();
        var runs = valsanoner.AllValsanos;
        var fastest = ValsanoStatsCalculator.GetFastestValsano(runs, EventType.Valsano);
        var bestAgeGrade = runs.OrderByDescending(x => x.AgeGrade).FirstOrDefault();

        if (_hasData && !string.IsNullOrWhiteSpace(valsanoner.Name))
        {
            Name = valsanoner.Name;
        }

        AgeCategory = valsanoner.AgeCategory;
        TotalRuns = $"Total runs {runs.Count}";
        TotalVolunteers = $"Total volunteers {valsanoner.VolunteerSummariesDetailed.Count}";
        TotalEvents = $"Different events {runs.Select(x => x.EventId).Distinct().Count()}";
        PB = fastest != null ? $"PB {fastest.FormattedTime}\non {fastest.FormattedDate}" : "PB unavailable";
        BestAgeGrade = bestAgeGrade != null ? $"Best age grading {bestAgeGrade.FormattedAgeGrade}" : "Best age grading unavailable";
        LastRun = runs.Any() ? $"Last run {runs.First().FormattedDate}" : "Last run unknown";

        IsLoading = false;
        NotifyOfPropertyChange(() => CanFollow);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Saves the runner as a friend without making them the active user.
    /// </summary>
    public void Follow()
    {
        if (!CanFollow)
        {
            return;
        }

        _userManager.AddUser(Name, Barcode, false);
        _toastProvider.Show($"You are now following {Name}", false);
        NotifyOfPropertyChange(() => CanFollow);
    }

    private Task TriggerRefresh()
    {
        if (!_preventRefreshMessage)
        {
            return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
        }
        _preventRefreshMessage = false;
        return Task.CompletedTask;
    }
}
