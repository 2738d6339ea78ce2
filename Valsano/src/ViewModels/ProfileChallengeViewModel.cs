/*
 * Drives the Challenges tab. It listens for profile updates through the event aggregator while
 * open, keeps the detailed profile, and turns the challenge manager's AllChallenges into a display
 * list, with enabled challenges first and then ordered by the chosen sort key. Going to settings
 * raises the manager's RecalculationRequired flag, so the next activation rebuilds challenges for
 * the stored profile and shows them again. The refresh command publishes a RefreshProfileMessage,
 * but it swallows one run after a null-profile message has started a loading state. Whether the
 * banner shows is read from and written to shared prefs.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Controls;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Data;
using Valsano.Messages;
using Valsano.Models;
using System.Windows.Input;

namespace Valsano.ViewModels;
public class ProfileChallengeViewModel : TabViewModel, IHandle<ProfileUpdateMessage>
{
  #region Private Fields
  private bool _showBanner;
  private string _overallCompletion;
  private IList<Challenge> _challenges;
  private Challenge _selectedChallenge;
  private bool _isLoading;
  private string _emptyViewDetail;
  private bool _noData;
  /// <summary>
  /// Must equal one of the strings SortChallenges tests; any other value leaves the order as it is.
  /// </summary>
  private string _sortBy = "Name";
  private ValsanonerDetailed _valsanoner;
  /// <summary>
  /// Set when a null profile starts loading; the next TriggerRefresh clears it and publishes
  /// nothing.
  /// </summary>
  private bool _preventRefreshMessage;
  #endregion

  #region Dependency Properties
  private readonly IEventAggregator _events;
  private readonly INavigator _navigationService;
  private readonly IValsanoChallengeManager _valsanoChallengeManager;
  private readonly IDialogProvider _dialogProvider;
  private readonly ISharedPrefs _sharedPrefs;
  #endregion

  #region Constructors
  public ProfileChallengeViewModel(IEventAggregator events, INavigator navigationService, IValsanoChallengeManager valsanoChallengeManager,
                                   IDialogProvider dialogProvider, ISharedPrefs sharedPrefs)
  {
    _events = events;
    _navigationService = navigationService;
    _valsanoChallengeManager = valsanoChallengeManager;
    _dialogProvider = dialogProvider;
    _sharedPrefs = sharedPrefs;

    DisplayName = "Challenges tab";
    Icon = "trophy_light.png";
    Label = "Challenges";

    ToolbarItems = new List<ToolbarItem>
    {
      new ToolbarItemEx { ThemeAwareSource = "sort", Command = new Command(async () => await SortBy()) },
      new ToolbarItemEx { ThemeAwareSource = "settings", Command = new Command(async () => await NavigateToSettings()) },
    };

    // CloseBanner stores false under this same banner key.
    ShowBanner = sharedPrefs.GetBannerVisibility(Banner.CreateCustomChallenge);

    RefreshCommand = new Command(async () => await TriggerRefresh());

    // Starts as an empty list so AnyData, which calls Any() on it, does not throw before the first
    // profile arrives.
    Challenges = new List<Challenge>();
  }
  #endregion

  #region Properties
  public bool ShowBanner
  {
    get => _showBanner;
    set
    {
      _showBanner = value;
      NotifyOfPropertyChange(() => ShowBanner);
    }
  }

  public string OverallCompletion
  {
    get => _overallCompletion;
    set
    {
      _overallCompletion = value;
      NotifyOfPropertyChange(() => OverallCompletion);
    }
  }

  public IList<Challenge> Challenges
  {
    get => _challenges;
    set
    {
      _challenges = value;
      NotifyOfPropertyChange(() => Challenges);
      // AnyData is derived from Challenges, so its change is raised here too.
      NotifyOfPropertyChange(() => AnyData);
    }
  }

  public Challenge SelectedChallenge
  {
    get => _selectedChallenge;
    set
    {
      _selectedChallenge = value;
      NotifyOfPropertyChange(() => SelectedChallenge);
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

  public string EmptyViewDetail
  {
    get => _emptyViewDetail;
    set
    {
      _emptyViewDetail = value;
      NotifyOfPropertyChange(() => EmptyViewDetail);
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

  public bool AnyData => Challenges.Any();

  public ICommand RefreshCommand { get; set; }
  #endregion

  #region Overrides
  protected async override Task OnActivateAsync(CancellationToken cancellationToken)
  {
    //check if settings have been changed - or the enabled challenges refreshed
    if (_valsanoChallengeManager.RecalculationRequired)
    {
      // Cleared before the await, so an activation during the build sees false and does not start
      // a second build.
      _valsanoChallengeManager.RecalculationRequired = false;
      // _valsanoner is still null if no profile message has arrived yet.
      await _valsanoChallengeManager.BuildChallenges(_valsanoner);
      ShowChallenges();
    }
    await base.OnActivateAsync(cancellationToken);
  }
  #endregion

  #region IHandle
  public override void Open()
  {
    // With this option HandleAsync runs on whichever thread published the message, not on a
    // marshalled UI thread.
    _events.SubscribeOnPublishedThread(this);
  }

  public override void Close()
  {
    _events.Unsubscribe(this);
  }

  public Task HandleAsync(ProfileUpdateMessage message, CancellationToken cancellationToken)
  {
    // Resets the shown state first, so an earlier profile's challenges never stay on screen beside
    // a new result.
    OverallCompletion = string.Empty;
    NoData = false;
    Challenges = new List<Challenge>();

    if (message.Profile == null)
    {
      // Only the first of several null messages in a row arms the suppress flag, because IsLoading
      // is already true for the later ones.
      if (!IsLoading)
      {
        _preventRefreshMessage = true;
        IsLoading = true;
      }
    }
    else
    {
      if (message.Profile.DataAvailable)
      {
        _valsanoner = message.Profile.Data;
        ShowChallenges();
      }
      else
      {
        NoData = true;
        EmptyViewDetail = "We couldn't find any valsano history for this athlete";
      }
      // Loading ends whether or not the profile had data.
      IsLoading = false;
    }
    return Task.CompletedTask;
  }
  #endregion

  #region Public Functions
  public Task NavigateToSettings()
  {
    // Set before navigating, so coming back to this tab triggers the rebuild in OnActivateAsync.
    _valsanoChallengeManager.RecalculationRequired = true;
    return _navigationService.NavigateToChallengeOptions();
  }

  public Task CreateChallenge()
  {
    return _navigationService.NavigateToCustomChallengeType();
  }

  public async Task SortBy()
  {
    var result = await _dialogProvider.ShowAlert("Sort", new List<string> { "Name", "Progress", "Type" });
    // A blank result, such as a dismissed dialog, keeps the current sort.
    if (!string.IsNullOrWhiteSpace(result))
    {
      _sortBy = result;
      SortChallenges();
    }
  }

  public async Task NavigateToChallenge()
  {
    if (SelectedChallenge == null)
      return;

    // The manager holds the chosen challenge for the next page. Clearing SelectedChallenge means
    // picking the same item again raises a new change.
    _valsanoChallengeManager.SelectedChallenge = SelectedChallenge;
    SelectedChallenge = null;
    await _navigationService.NavigateToChallenge(_valsanoner);
  }

  public void CloseBanner()
  {
    _sharedPrefs.SetBannerVisibility(Banner.CreateCustomChallenge, false);
    ShowBanner = false;
  }
  #endregion

  #region Private Functions
  private void ShowChallenges()
  {
    // Wraps each manager challenge. SortChallenges then assigns Challenges again, so change
    // notifications fire twice.
    Challenges = _valsanoChallengeManager.AllChallenges.Select(x => new Challenge(x)).ToList();
    SortChallenges();
    // For example, 3 enabled out of 10 with a manager completion of 45 gives "3 of 10 | 45%
    // Complete".
    OverallCompletion = $"{_valsanoChallengeManager.EnabledChallenges.Count} of {_valsanoChallengeManager.AllChallenges.Count} | {_valsanoChallengeManager.OverallCompletion}% Complete";
    if (!Challenges.Any())
    {
      NoData = true;
      EmptyViewDetail = "No challenges selected - tap the settings icon above to edit your settings";
    }
    else
    {
      NoData = false;
    }
  }

  private void SortChallenges()
  {
    // The key 0 or 1 puts enabled challenges before disabled ones. Within each group, Progress
    // sorts descending, so the most complete come first.
    if (_sortBy == "Name")
      Challenges = Challenges.OrderBy(x => x.IsEnabled ? 0 : 1).ThenBy(x => x.Name).ToList();
    else if (_sortBy == "Progress")
      Challenges = Challenges.OrderBy(x => x.IsEnabled ? 0 : 1).ThenByDescending(x => x.PercentageComplete).ToList();
    else if (_sortBy == "Type")
      Challenges = Challenges.OrderBy(x => x.IsEnabled ? 0 : 1).ThenBy(x => x.ChallengeType).ToList();
  }

  private Task TriggerRefresh()
  {
    // Swallows exactly one refresh and re-arms publishing for the next one.
    if (_preventRefreshMessage)
    {
      _preventRefreshMessage = false;
      return Task.CompletedTask;
    }
    else
    {
      return _events.PublishOnUIThreadAsync(new RefreshProfileMessage());
    }
  }
  #endregion
}
