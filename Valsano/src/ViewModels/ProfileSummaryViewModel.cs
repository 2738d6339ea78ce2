/*
 * Keeps the profile summary tab in step with ProfileUpdateMessage while it is open. HandleAsync
 * treats a message with no profile as the start of a load. A later message that carries a profile
 * fills the headline figures, rebuilds Statistics through GetStatistics and ends the load. The
 * refresh command and the start of a load share one flag: the first refresh run after a load
 * begins is dropped, and later runs publish RefreshProfileMessage. NoData and CanFollow are
 * computed from fields, so the setters they depend on raise their notices as well.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Messages;
using Valsano.Models;

namespace Valsano.ViewModels;

/// <summary>
/// First tab of the profile: the runner's name, barcode, headline figures and statistics, taken
/// from each ProfileUpdateMessage that ProfileViewModel publishes. Tapping a statistic opens its
/// screen; Follow saves the runner as a friend.
/// </summary>
public class ProfileSummaryViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
{
    private string _name;
    private string _barcode;
    private string _ageCategory;
    private string _totalRuns;
    private string _totalVolunteers;
    private string _totalEvents;
    private string _lastRun;
    private IList<ProfileStatistic> _statistics;
    private bool _isLoading;
    /// <summary>
    /// Holds DataAvailable from the last message that carried a profile. It keeps its old value
    /// while a later load is in progress.
    /// </summary>
    private bool _hasData;
    private bool _disableFollow;
    /// <summary>
    /// Set only by HandleAsync when a load begins, and cleared by the next TriggerRefresh call,
    /// which then publishes nothing.
    /// </summary>
    private bool _preventRefreshMessage;
    private readonly IEventAggregator _events;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoUserManager _userManager;
    private readonly INavigator _navigator;
    private readonly IValsanoSettingsManager _settingsManager;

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
            // CanFollow reads Barcode, so it must be re-announced whenever Barcode changes.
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

    public string LastRun
    {
        get => _lastRun;
        set
        {
            _lastRun = value;
            NotifyOfPropertyChange(() => LastRun);
        }
    }

    public IList<ProfileStatistic> Statistics
    {
        get => _statistics;
        set
        {
            _statistics = value;
            NotifyOfPropertyChange(() => Statistics);
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
            // NoData depends on IsLoading. Every change to _hasData is followed by a set of
            // IsLoading, which carries the notice.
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

    public ProfileSummaryViewModel(IEventAggregator events, IToastProvider toastProvider, IValsanoUserManager userManager, INavigator navigator, IValsanoSettingsManager settingsManager)
    {
        _events = events;
        _toastProvider = toastProvider;
        _userManager = userManager;
        _navigator = navigator;
        _settingsManager = settingsManager;

        DisplayName = "Summary tab";
        Icon = "person_light.png";
        Label = "Summary";

        // The async lambda awaits TriggerRefresh inside the command, so the command hands back no
        // task of its own.
        RefreshCommand = new Command(async () => await TriggerRefresh());
    }

    /// <summary>
    /// Profile messages are received only between Open and Close.
    /// </summary>
    public override void Open()
    {
        // With SubscribeOnPublishedThread, HandleAsync runs on the publishing thread, and property
        // notices are raised from that thread.
        _events.SubscribeOnPublishedThread(this);
    }

    public override void Close()
    {
        // Once unsubscribed, updates are missed until Open is called again; the figures keep their
        // last values.
        _events.Unsubscribe(this);
    }

    public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
    {
        // The message name is shown for loading and loaded messages alike. The profile's own name
        // may replace it further down.
        Name = message.Name;

        // A null profile marks a load in progress; the name is shown while it runs.
        if (message.Profile == null)
        {
            // A second loading message while one is already under way changes only Name. It
            // neither sets the flag again nor re-raises IsLoading.
            if (!IsLoading)
            {
                // Setting IsLoading can make the bound pull-to-refresh run RefreshCommand once;
                // that run is swallowed instead of asking for a second load.
                _preventRefreshMessage = true;
                IsLoading = true;
            }

            return Task.CompletedTask;
        }

        // _disableFollow must be set before Barcode, because the Barcode setter announces
        // CanFollow, which reads this field.
        _disableFollow = message.DisableFollow;
        Barcode = message.Barcode;
        _hasData = message.Profile.DataAvailable;

        // Without data, an empty profile object is used, so every step below runs unchanged and no
        // null checks are needed.
        var valsanoner = _hasData ? message.Profile.Data : new ValsanonerDetailed();
        var runs = valsanoner.AllValsanos;

        // The name from the message stays when the profile has no data or a blank name.
        if (_hasData && !string.IsNullOrWhiteSpace(valsanoner.Name))
        {
            Name = valsanoner.Name;
        }

        AgeCategory = valsanoner.AgeCategory;
        TotalRuns = $"Total runs {runs.Count}";
        TotalVolunteers = $"Total volunteers {valsanoner.VolunteerSummariesDetailed.Count}";
        TotalEvents = $"Different events {runs.Select(x => x.EventId).Distinct().Count()}";
        // Shows the date of the first entry in AllValsanos, or "unknown" when the list is empty.
        LastRun = runs.Any() ? $"Last run {runs.First().FormattedDate}" : "Last run unknown";
        Statistics = GetStatistics(valsanoner);

        // Clearing IsLoading ends the loading state and also announces NoData for the new _hasData
        // value.
        IsLoading = false;
        NotifyOfPropertyChange(() => CanFollow);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Saves the runner as a friend without making them the active user.
    /// </summary>
    public void Follow()
    {
        // CanFollow is also Caliburn's guard for this action. Checking it again here means a
        // direct call cannot add a runner who is already saved or has no barcode.
        if (!CanFollow)
        {
            return;
        }

        _userManager.AddUser(Name, Barcode, false);
        _toastProvider.Show($"You are now following {Name}", false);
        // After AddUser, UserExists is expected to be true for this barcode, so the notice turns
        // following off.
        NotifyOfPropertyChange(() => CanFollow);
    }

    /// <summary>
    /// Opens the screen behind the tapped statistic.
    /// </summary>
    public Task StatisticSelected(ProfileStatistic statistic)
    {
        // Returns the navigation task from the statistic's own delegate, which GetStatistics set
        // up.
        return statistic.Open();
    }

    /// <summary>
    /// The figures are those CompareSummaryViewModel shows for your profile, computed the same way.
    /// </summary>
    private List<ProfileStatistic> GetStatistics(ValsanonerDetailed valsanoner)
    {
        var runs = valsanoner.AllValsanos;
        var challengeSettings = _settingsManager.Settings.ChallengeSettings;
        var pb = ValsanoStatsCalculator.GetFastestValsano(runs);
        var ageGrade = ValsanoStatsCalculator.GetBestAgeGradeResult(runs, EventType.Valsano);
        var ageCategory = ValsanoStatsCalculator.GetBestAgeCategoryResult(runs, EventType.Valsano);
        var finishPosition = ValsanoStatsCalculator.GetBestFinishPositionResult(runs, EventType.Valsano);
        var genderPosition = ValsanoStatsCalculator.GetBestGenderPositionResult(runs, EventType.Valsano);
        // GroupBy keeps groups in first-seen order and OrderByDescending is stable, so a tie goes
        // to the year that appears first in runs. With no runs, the value is "0".
        var mostByYear = runs.GroupBy(x => x.Date.Year).OrderByDescending(x => x.Count()).FirstOrDefault();
        // Both streaks come back as collections. Their counts are shown, and each collection is
        // passed on to the matching streak screen.
        var (currentStreak, longestStreak) = ValsanoStatsCalculator.CalculateTouristSteak(valsanoner, challengeSettings);
        var pIndex = ValsanoStatsCalculator.CalculatePIndex(valsanoner, challengeSettings);
        var vIndex = ValsanoStatsCalculator.CalculateVIndex(valsanoner);
        // The ordered event numbers are computed once here, because both the Wilson Index and the
        // Floating Wilson Index use them.
        var eventNumbers = ValsanoStatsCalculator.GetOrderedCompletedEventNumbers(valsanoner, challengeSettings);
        var floatingWilsonIndex = ValsanoStatsCalculator.CalculateFloatingWilsonIndex(eventNumbers);

        // Shared delegates let two rows open the same screen, so PB and PB date both open the PB
        // list. The lambdas capture this call's profile and computed values, so a tap shows data
        // as of when the list was built, even after a newer message arrives.
        Func<Task> openPBs = () => _navigator.NavigateToPBs(valsanoner);
        Func<Task> openWilsonIndex = () => _navigator.NavigateToWilsonIndex(valsanoner, floatingWilsonIndex.Index, floatingWilsonIndex.NumberWhenStarted);

        // List order is display order. "Unavailable" stands for a null result from the calculator,
        // and also for a zero age grade or gender position. The finish-position screens copy runs
        // with ToList only when tapped.
        return new List<ProfileStatistic>
        {
            new ProfileStatistic { Name = "PB", Value = pb != null ? $"{pb.FormattedTime} @ {pb.ShortName}" : "Unavailable", Open = openPBs },
            new ProfileStatistic { Name = "PB date", Value = pb != null ? pb.FormattedDate : "Unavailable", Open = openPBs },
            new ProfileStatistic { Name = "Best age grade", Value = ageGrade != null && ageGrade.AgeGrade > 0 ? ageGrade.FormattedAgeGrade : "Unavailable", Open = () => _navigator.NavigateToAgeGrade(valsanoner) },
            new ProfileStatistic { Name = "Fastest age category", Value = ageCategory != null ? ageCategory.AgeCategory : "Unavailable", Open = () => _navigator.NavigateToAgeCategoryRecords(valsanoner) },
            new ProfileStatistic { Name = "Best finish position", Value = finishPosition != null ? finishPosition.OverallPosition.ToString() : "Unavailable", Open = () => _navigator.NavigateToFinishPositions("Finish Positions", runs.ToList(), x => x.OverallPosition) },
            new ProfileStatistic { Name = "Best gender position", Value = genderPosition != null && genderPosition.GenderPosition > 0 ? genderPosition.GenderPosition.ToString() : "Unavailable", Open = () => _navigator.NavigateToFinishPositions("Gender Positions", runs.ToList(), x => x.GenderPosition) },
            new ProfileStatistic { Name = "Most valsanos in a year", Value = mostByYear != null ? $"{mostByYear.Count()} in {mostByYear.Key}" : "0", Open = () => _navigator.NavigateToValsanosByYear(valsanoner) },
            new ProfileStatistic { Name = "Distinct volunteer roles", Value = valsanoner.VolunteerSummaries.Count.ToString(), Open = () => _navigator.NavigateToVolunteerRoles(valsanoner) },
            new ProfileStatistic { Name = "Current Tourist Streak", Value = currentStreak.Count.ToString(), Open = () => _navigator.NavigateToTouristStreak(valsanoner, "Current Tourist Streak", currentStreak) },
            new ProfileStatistic { Name = "Longest Tourist Streak", Value = longestStreak.Count.ToString(), Open = () => _navigator.NavigateToTouristStreak(valsanoner, "Longest Tourist Streak", longestStreak) },
            new ProfileStatistic { Name = "P Index", Value = pIndex.ToString(), Open = () => _navigator.NavigateToIndexChallenge(pIndex, valsanoner, IndexChallengeViewModel.PIndex) },
            new ProfileStatistic { Name = "V Index", Value = vIndex.ToString(), Open = () => _navigator.NavigateToIndexChallenge(vIndex, valsanoner, IndexChallengeViewModel.VIndex) },
            new ProfileStatistic { Name = "Wilson Index", Value = ValsanoStatsCalculator.CalculateWilsonIndex(eventNumbers).ToString(), Open = openWilsonIndex },
            new ProfileStatistic { Name = "Floating Wilson Index", Value = floatingWilsonIndex.Index.ToString(), Open = openWilsonIndex }
        };
    }

    private Task TriggerRefresh()
    {
        // Example: a loading message sets the flag and IsLoading. If the refresh control then runs
        // the command, that run clears the flag and returns. The user's next pull publishes
        // RefreshProfileMessage on the UI thread.
        if (!_preventRefreshMessage)
        {
            return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
        }
        _preventRefreshMessage = false;
        return Task.CompletedTask;
    }
}
