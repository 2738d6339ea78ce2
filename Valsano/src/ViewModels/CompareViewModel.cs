/*
 * Compares the active user's profile with the profile named by TheirBarcode across three child
 * tabs, publishing the fetched results through the event aggregator. Activation subscribes to
 * messages, opens each tab and starts a cached load, while deactivation unsubscribes and closes
 * them. A RefreshProfileMessage forces a fresh load. Two flags gate loading so only one load runs
 * at a time.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Messages;

namespace Valsano.ViewModels;

public class CompareViewModel : Conductor<TabViewModel>.Collection.OneActive, IHandle<RefreshProfileMessage>
{
    private readonly IEventAggregator _events;
    private readonly IFeedManager _feedManager;
    private readonly IValsanoUserManager _userManager;
    private readonly IToastProvider _toastProvider;
    private bool _isLoading;
    /// <summary>
    /// True only when both profile fetches of the latest load succeeded, which lets cached loads
    /// return early.
    /// </summary>
    private bool _lastRequestWasSuccessful;
    public string TheirBarcode { get; set; }

    public CompareViewModel(IEventAggregator events,
        IFeedManager feedManager,
        IToastProvider toastProvider,
        IValsanoUserManager userManager,
        CompareSummaryViewModel compareSummaryViewModel,
        CompareRecentViewModel compareRecentViewModel,
        CompareChallengesViewModel compareChallengesViewModel)
    {
        _events = events;

        _feedManager = feedManager;
        _toastProvider = toastProvider;
        _userManager = userManager;

        DisplayName = "Compare";
        Items.Add(compareSummaryViewModel);
        Items.Add(compareRecentViewModel);
        Items.Add(compareChallengesViewModel);
        // The summary tab starts as the active one.
        ActivateItemAsync(compareSummaryViewModel);
    }


    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.SubscribeOnPublishedThread(this);

        foreach (var child in Items)
        {
            child.Open();
        }

        // Not awaited, so activation completes while the fetch is still running.
        LoadProfile(true);

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _events.Unsubscribe(this);

        foreach (var child in Items)
        {
            child.Close();
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public async Task LoadProfile(bool useCache)
    {
        // A load already in progress always wins. With useCache, a prior success also skips, so
        // reactivating reuses data, while a refresh passes false and reloads.
        if (_isLoading || (useCache && _lastRequestWasSuccessful)) return;
        _isLoading = true;

        await _events.PublishOnUIThreadAsync(new CompareUpdateMessage() { IsLoading = true });

        var yourResponse = _feedManager.GetValsanoner(_userManager.ActiveUser.Barcode);
        var theirResponse = _feedManager.GetValsanoner(TheirBarcode);
        // Both fetches start before this line and run together.
        await Task.WhenAll(yourResponse, theirResponse);

        _lastRequestWasSuccessful = yourResponse.Result.Success && theirResponse.Result.Success;

        await _events.PublishOnUIThreadAsync(new CompareUpdateMessage()
        {
            YourProfile = yourResponse.Result,
            TheirProfile = theirResponse.Result
        });

        if (!_lastRequestWasSuccessful)
        {
            // If both fetches failed, only your profile's error is shown.
            string error = !yourResponse.Result.Success ? yourResponse.Result.Error : theirResponse.Result.Error;
            _toastProvider.Show(error, true);
        }

        _isLoading = false;
    }

    public async Task HandleAsync(RefreshProfileMessage message, CancellationToken cancellationToken)
    {
        // Bypasses the cache but is still skipped while a load is running.
        await LoadProfile(false);
    }
}
