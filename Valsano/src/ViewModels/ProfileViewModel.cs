/*
 * Hosts four profile tabs under a one-active-tab conductor and loads the profile they belong to.
 * Activation subscribes to the event aggregator, opens every tab and starts a cached load, and
 * deactivation undoes the subscription and opening. LoadProfile either uses a Valsanoner assigned
 * beforehand or fetches one by Barcode. It then syncs challenges for a signed-in user, builds
 * challenges from the profile and broadcasts the outcome as a ProfileUpdateMessage. A
 * RefreshProfileMessage forces a new fetch that ignores the cache.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Messages;

namespace Valsano.ViewModels;

public class ProfileViewModel : Conductor<TabViewModel>.Collection.OneActive,
    IHandle<RefreshProfileMessage>
{
    public string Name { get; set; }

    /// <summary>
    /// Set while LoadProfile runs, so a second call that arrives during a load returns at once
    /// instead of overlapping it.
    /// </summary>
    private bool _isLoading;

    public string Barcode { get; set; }

    public bool DisableFollow { get; set; }

    public ValsanonerDetailed Valsanoner { get; set; }

    /// <summary>
    /// Only a successful load counts: after one, cached loads return immediately, while a failed
    /// load lets the next activation try again.
    /// </summary>
    private bool _lastRequestWasSuccessful;

    private readonly IEventAggregator _events;
    private readonly IToastProvider _toastProvider;
    private readonly IFeedManager _feedManager;
    private readonly IValsanoChallengeManager _valsanoChallengeManager;
    private readonly IValsanoUserManager _userManager;

    public ProfileViewModel(IEventAggregator events, 
        IToastProvider toastProvider,
        IFeedManager feedManager,
        IValsanoChallengeManager valsanoChallengeManager,
        ProfileSummaryViewModel profileSummaryViewModel,
        ProfileRecentViewModel profileRecentViewModel,
        ProfileEventViewModel profileEventViewModel,
        ProfileChallengeViewModel profileChallengeViewModel,
        IValsanoUserManager userManager)
    {
        _events = events;
        _toastProvider = toastProvider;
        _feedManager = feedManager;
        _valsanoChallengeManager = valsanoChallengeManager;
        _userManager = userManager;
        DisplayName = "Profile";

        Items.Add(profileSummaryViewModel);
        Items.Add(profileRecentViewModel);
        Items.Add(profileEventViewModel);
        Items.Add(profileChallengeViewModel);

        // The summary tab is the one active first, and this call is not awaited.
        ActivateItemAsync(profileSummaryViewModel);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.SubscribeOnPublishedThread(this);

        foreach (var item in Items)
        {
            item.Open();
        }

        // This call is not awaited, so activation completes while the profile is still loading;
        // with useCache true, a repeat activation after a success does nothing.
        LoadProfile(true);

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _events.Unsubscribe(this);

        foreach (var item in Items)
        {
            item.Close();
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public async Task LoadProfile(bool useCache)
    {
        // For example, with a previous success, LoadProfile(true) returns here and
        // LoadProfile(false) continues, but either one returns while a load is in progress.
        if (_isLoading || (useCache && _lastRequestWasSuccessful))
        {
            return;
        }

        _isLoading = true;

        // This first message carries only Name and no Profile, and it goes out before any data is
        // obtained.
        await _events.PublishOnUIThreadAsync(new ProfileUpdateMessage
        {
            Name = Name
        });

        // A Valsanoner set from outside is used once instead of fetching; clearing it below makes
        // the next load hit the feed manager.
        if (Valsanoner != null)
        {
            await SyncChallenges();

            await _valsanoChallengeManager.BuildChallenges(Valsanoner);

            // The preset object is wrapped in a successful response, so subscribers receive the
            // same shape as a fetched result.
            await _events.PublishOnUIThreadAsync(new ProfileUpdateMessage
            {
                Name = Name,
                Barcode = Barcode,
                DisableFollow = DisableFollow,
                Profile = new ValsanoApiResponse<ValsanonerDetailed>
                {
                    Data = Valsanoner,
                    Success = true
                }
            });

            Valsanoner = null;
            _lastRequestWasSuccessful = true;
            _isLoading = false;
            return;
        }

        var result = await _feedManager.GetValsanoner(Barcode);

        // Recorded before the publish and the toast below, which both depend on this outcome.
        _lastRequestWasSuccessful = result.Success;

        await SyncChallenges();

        // Challenges are built only when the response carries data, but the update below is
        // published either way, including on failure.
        if (result.DataAvailable)
        {
            await _valsanoChallengeManager.BuildChallenges(result.Data);
        }

        await _events.PublishOnUIThreadAsync(new ProfileUpdateMessage
        {
            Name = Name,
            Barcode = Barcode,
            DisableFollow = DisableFollow,
            Profile = result
        });

        if (!_lastRequestWasSuccessful)
        {
            _toastProvider.Show(result.Error, true);
        }

        _isLoading = false;
    }

    public async Task HandleAsync(RefreshProfileMessage message, CancellationToken cancellationToken)
    {
        // Passing false skips the cache check, but a load already in progress still makes this
        // return without fetching.
        await LoadProfile(false);
    }

    private async Task SyncChallenges()
    {
        // Challenge sync needs an authenticated user id; for anonymous viewers it is skipped and
        // only BuildChallenges runs.
        if (_userManager.UserIsSignedIn())
        {
            await _valsanoChallengeManager.SyncChallenges(_userManager.AuthenticatedUser.Id, false);
        }
    }
}
