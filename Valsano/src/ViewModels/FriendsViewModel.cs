/*
 * Shows friends' recent results grouped by location, event type and date, newest dates first. On
 * activation an empty list is filled from the feed manager's saved feed. LoadFriendsResults
 * fetches a fresh feed using a token source that activation creates and deactivation cancels.
 * Picking a result opens a dialog whose options depend on the active user and the event type, and
 * the chosen label decides where to navigate.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Models;
using System.Windows.Input;

namespace Valsano.ViewModels;

public class FriendsViewModel : Screen
{
    #region Fields

    public const string Name = "Friends";
    public const string Icon = "group_dark.png";

    private IList<FriendsEventGroup> _recentValsanos;
    private FriendsEventGroup _selectedResult;
    private string _lastUpdatedDate;
    private string _evHeadline;
    private string _evDetail;
    private bool _isLoading;
    private bool _noData;

    /// <summary>
    /// LoadFriendsResults reads this field's token, so it needs OnActivateAsync to have run first.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;

    private readonly INavigator _navigationService;
    private readonly IToastProvider _toastProvider;
    private readonly IFeedManager _feedManager;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IDialogProvider _dialogProvider;

    #endregion

    #region Properties

    public IList<FriendsEventGroup> RecentValsanos
    {
        get => _recentValsanos;
        set { _recentValsanos = value; NotifyOfPropertyChange(() => RecentValsanos); }
    }

    public FriendsEventGroup SelectedResult
    {
        get => _selectedResult;
        set { _selectedResult = value; NotifyOfPropertyChange(() => SelectedResult); }
    }

    public string LastUpdatedDate
    {
        get => _lastUpdatedDate;
        set { _lastUpdatedDate = value; NotifyOfPropertyChange(() => LastUpdatedDate); }
    }

    public string EVHeadline
    {
        get => _evHeadline;
        set { _evHeadline = value; NotifyOfPropertyChange(() => EVHeadline); }
    }

    public string EVDetail
    {
        get => _evDetail;
        set { _evDetail = value; NotifyOfPropertyChange(() => EVDetail); }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set { _isLoading = value; NotifyOfPropertyChange(() => IsLoading); }
    }

    public bool NoData
    {
        get => _noData;
        set { _noData = value; NotifyOfPropertyChange(() => NoData); }
    }

    public ICommand ManageFriendsCommand { get; set; }
    public ICommand RefreshCommand { get; set; }
    public ICommand ResultSelectedCommand { get; set; }

    #endregion

    #region Constructors

    public FriendsViewModel(INavigator navigationService, IToastProvider toastProvider, IFeedManager feedManager,
        IValsanoUserManager valsanoUserManager, IDialogProvider dialogProvider)
    {
        _navigationService = navigationService;
        _toastProvider = toastProvider;
        _feedManager = feedManager;
        _valsanoUserManager = valsanoUserManager;
        _dialogProvider = dialogProvider;

        DisplayName = Name;

        ManageFriendsCommand = new Command(async () => await _navigationService.NavigateToManageFriends());
        RefreshCommand = new Command(async () => await LoadFriendsResults());
        ResultSelectedCommand = new Command(async (object result) => await ResultSelected(result));

        RecentValsanos = new List<FriendsEventGroup>();
    }

    #endregion

    #region Lifecycle

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _cancellationTokenSource = new CancellationTokenSource();

        // The saved feed is read only when the list is empty, so returning to the screen keeps the
        // current groups and their update text.
        if (!RecentValsanos.Any())
        {
            var feed = _feedManager.GetSavedFriendsFeed();

            // Each item's Value is a collection of events. These are flattened and regrouped by
            // location, event type and date, with each group's events ordered by time and the
            // groups ordered newest date first, then by location.
            RecentValsanos = feed.Items
                .SelectMany(x => x.Value)
                .GroupBy(x => new { x.Location, x.EventTypeName, x.Date })
                .Select(x => new FriendsEventGroup()
                {
                    Date = x.Key.Date,
                    EventTypeName = x.Key.EventTypeName,
                    Location = x.Key.Location,
                    Events = x.OrderBy(y => y.Time).ToList()
                }).OrderByDescending(x => x.Date)
                .ThenBy(x => x.Location)
                .ToList();

            var diffHours = DateTime.Now.Subtract(feed.LastUpdatedDate);
            // DateTime.MinValue marks a feed never fetched. Otherwise the text shows how long ago
            // the feed was updated, and a feed 24 or more hours old adds a refresh hint: an update
            // 30 hours ago gives TotalHours 30, so the hint is shown.
            LastUpdatedDate = feed.LastUpdatedDate == DateTime.MinValue ? "Last updated never" : $"Last updated {TimeParser.ToTimeAgo(feed.LastUpdatedDate.ToLocalTime())}" + (diffHours.TotalHours >= 24 ? $"\n(swipe down to refresh)" : string.Empty);
        }

        NoData = !RecentValsanos.Any();
        EVHeadline = $"No Results";
        // The empty-state hint checks for any user that is not active but is included in the feed.
        EVDetail = _valsanoUserManager.Users.Any(x => !x.IsActive && x.IsIncludedInFeed)
            ? "Swipe down to see your friends results"
            : "Add some friends or include them in your feed";

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Cancels any feed load still running when the screen is left; a new source is made on the
        // next activation.
        _cancellationTokenSource.Cancel();

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    #endregion

    #region Public

    public void GroupSelected()
    {
        if (SelectedResult == null)
            return;

        SelectedResult = null;
    }

    public async Task ResultSelected(object selectedResult)
    {
        // The command parameter is expected to be an Event; the options and the navigation all
        // read from it.
        var selectedEvent = selectedResult as Event;

        // Profile is always offered. Compare is offered only when an active user exists and the
        // event belongs to someone else, judged by barcode. The two results options appear only
        // for Valsano and JuniorValsano events.
        var dialogueOptions = new List<string> { "Profile" };

        if (_valsanoUserManager.ActiveUser != null && _valsanoUserManager.ActiveUser.Barcode != selectedEvent.AthleteBarcode)
            dialogueOptions.Add("Compare");

        if (selectedEvent.EventType == EventType.Valsano
            || selectedEvent.EventType == EventType.JuniorValsano)
        {
            dialogueOptions.Add("Full Results");
            dialogueOptions.Add("Result Analysis");
        }

        var chosenDialogType = await _dialogProvider.ShowAlert(selectedEvent.AthleteName, dialogueOptions);

        // The returned label is matched against the option strings, so an option's text must be
        // changed in both places; any other result navigates nowhere.
        if (chosenDialogType == "Profile")
        {
            await _navigationService.NavigateToProfile(selectedEvent.AthleteName, selectedEvent.AthleteBarcode);
        }
        else if (chosenDialogType == "Compare")
        {
            await _navigationService.NavigateToCompare(selectedEvent.AthleteBarcode);
        }
        else if (chosenDialogType == "Full Results")
        {
            await _navigationService.NavigateToResults(selectedEvent.Name, selectedEvent.RunNumber);
        }
        else if (chosenDialogType == "Result Analysis")
        {
            await _navigationService.NavigateToResultSummary(
                selectedEvent.Name,
                selectedEvent.RunNumber,
                selectedEvent.FormattedDate,
                selectedEvent.AthleteBarcode);
        }
    }

    public async Task LoadFriendsResults()
    {
        // The list is cleared and NoData set before the await, so the empty state shows this
        // loading text while the feed is fetched.
        EVHeadline = "Loading Feed";
        EVDetail = "This might take a minute or two if you have a lot of friends";
        RecentValsanos = new List<FriendsEventGroup>();
        LastUpdatedDate = string.Empty;
        NoData = true;

        var recentValsanos = await _feedManager.GetFriendsFeed(_cancellationTokenSource.Token);
        if (recentValsanos.Success)
        {
            // Same grouping and ordering as the saved-feed path in OnActivateAsync, here over a
            // flat list of events.
            RecentValsanos = recentValsanos.Data.GroupBy(x => new { x.Location, x.EventTypeName, x.Date })
                .Select(x => new FriendsEventGroup()
                {
                    Date = x.Key.Date,
                    EventTypeName = x.Key.EventTypeName,
                    Location = x.Key.Location,
                    Events = x.OrderBy(y => y.Time).ToList()
                }).OrderByDescending(x => x.Date)
                .ThenBy(x => x.Location)
                .ToList();

            LastUpdatedDate = $"Last updated {TimeParser.ToTimeAgo(DateTime.Now)}";

            EVHeadline = $"No Results";
            EVDetail = $"Include some of your friends in the feed to see their results here";
        }
        else
        {
            // On failure the list stays empty from the reset above, and the error is shown as a
            // toast.
            _toastProvider.Show(recentValsanos.Error, true);
            EVHeadline = $"No Results";
            EVDetail = $"We couldn't find any valsano history for your friends";
        }

        IsLoading = false;

        // Recomputed after both branches, so NoData is false only when some group was built.
        NoData = !RecentValsanos.Any();
    }

    #endregion

    #region Private

    #endregion
}
