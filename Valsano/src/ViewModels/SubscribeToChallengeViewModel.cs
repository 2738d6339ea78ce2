/*
 * Shows one custom challenge and lets the authenticated user subscribe to it or unsubscribe from
 * it. The caller sets Challenge before activation. OnActivateAsync copies the challenge's fields
 * into bindable properties and builds location tags by resolving each CountryFilter entry through
 * _locationManager. Subscribe and Unsubscribe call the API with the challenge's Id, its UserId and
 * the authenticated user's Id. On success they update the local copy in _challengeManager, flag it
 * for recalculation and flip the two button flags. MoreCommand opens an options dialog whose one
 * action navigates to the report screen.
 */
using System.Windows.Input;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Caliburn.Micro;

namespace Valsano.ViewModels;

public class SubscribeToChallengeViewModel : Screen
{
    private bool _isLoading;
    private string _name;
    private string _description;
    private string _username;
    private List<LocationTag> _tags;
    private List<CustomChallengeItem> _items;
    private bool _canUnsubscribe;
    private bool _canSubscribed;

    private readonly IValsanoLocationManager _locationManager;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoChallengeManager _challengeManager;
    private readonly IToastProvider _toastProvider;
    private readonly IValsanoUserManager _userManager;
    private readonly IDialogProvider _dialogProvider;
    private readonly INavigator _navigator;

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            NotifyOfPropertyChange(() => Description);
        }
    }

    public string Username
    {
        get => _username;
        set
        {
            _username = value;
            NotifyOfPropertyChange(() => Username);
        }
    }

    public List<LocationTag> Tags
    {
        get => _tags;
        set
        {
            _tags = value;
            NotifyOfPropertyChange(() => Tags);
            // AnyTags is computed from Tags, so its change is raised here too; without it,
            // bindings on AnyTags would keep the old value.
            NotifyOfPropertyChange(() => AnyTags);
        }
    }

    public List<CustomChallengeItem> Items
    {
        get => _items;
        set
        {
            _items = value;
            NotifyOfPropertyChange(() => Items);
        }
    }

    public bool CanUnsubscribe
    {
        get => _canUnsubscribe;
        set
        {
            _canUnsubscribe = value;
            NotifyOfPropertyChange(() => CanUnsubscribe);
        }
    }

    public bool CanSubscribed
    {
        get => _canSubscribed;
        set
        {
            _canSubscribed = value;
            NotifyOfPropertyChange(() => CanSubscribed);
        }
    }

    public ICommand MoreCommand { get; set; }

    /// <summary>
    /// False for both a null list and an empty one.
    /// </summary>
    public bool AnyTags => Tags != null && Tags.Any();

    public CustomChallenge Challenge { get; set; }

    public SubscribeToChallengeViewModel(IValsanoLocationManager locationManager, IValsanoApi valsanoApi,
        IValsanoChallengeManager challengeManager, IToastProvider toastProvider, IValsanoUserManager userManager,
        IDialogProvider dialogProvider, INavigator navigator)
    {
        _locationManager = locationManager;
        _valsanoApi = valsanoApi;
        _challengeManager = challengeManager;
        _toastProvider = toastProvider;
        _userManager = userManager;
        _dialogProvider = dialogProvider;
        _navigator = navigator;

        DisplayName = "Challenge Details";
        MoreCommand = new Command(async () => await ShowOptions());
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        Name = Challenge.Name;
        Description = Challenge.Description;
        Items = Challenge.Items;
        Username = Challenge.FormattedUsername;
        // An owner gets neither button, and otherwise exactly one is enabled. For example, IsOwned
        // false and IsSubscribed true gives CanSubscribed false and CanUnsubscribe true.
        CanSubscribed = !Challenge.IsOwned && !Challenge.IsSubscribed;
        CanUnsubscribe = !Challenge.IsOwned && Challenge.IsSubscribed;
        var tags = ParseTags();

        // Adds a label-only tag with no Id when the challenge is limited to volunteer events.
        // LimitToEventTypes must be non-null here.
        if (Challenge.LimitToEventTypes.Contains(EventType.Volunteer))
            tags.Add(new LocationTag { Label = "Volunteering Only" });

        Tags = tags;
        return base.OnActivateAsync(cancellationToken);
    }

    public async Task Subscribe()
    {
        IsLoading = true;
        var response = await _valsanoApi.SubscribeToChallenge(Challenge.Id, Challenge.UserId,
            new SubscribeToChallengeRequest { UserId = _userManager.AuthenticatedUser.Id });
        // On success the challenge is stamped with the current UTC time, marked subscribed and
        // stored in the manager, and RecalculationRequired is set so dependent results are
        // recomputed. On failure the API's error text is shown as an error toast and the button
        // flags stay as they were.
        if (response.Success)
        {
            Challenge.LastSyncDate = DateTime.UtcNow;
            Challenge.IsSubscribed = true;
            _challengeManager.AddOrUpdateCustomChallenge(Challenge);
            _challengeManager.RecalculationRequired = true;
            CanSubscribed = false;
            CanUnsubscribe = true;
            _toastProvider.Show("Subscribed to challenge", false);
        }
        else
        {
            _toastProvider.Show(response.Error, true);
        }

        // Reached on both branches, so the loading indicator clears after success or failure.
        IsLoading = false;
    }

    public async Task Unsubscribe()
    {
        IsLoading = true;
        var response = await _valsanoApi.UnsubscribeFromChallenge(Challenge.Id, Challenge.UserId,
            _userManager.AuthenticatedUser.Id);
        if (response.Success)
        {
            // The local copy is removed outright, whereas Subscribe keeps the copy and updates it.
            _challengeManager.RemoveCustomChallenge(Challenge.Id);
            _challengeManager.RecalculationRequired = true;
            CanSubscribed = true;
            CanUnsubscribe = false;
            _toastProvider.Show("Unsubscribed from challenge", false);
        }
        else
        {
            _toastProvider.Show(response.Error, true);
        }

        IsLoading = false;
    }

    private async Task ShowOptions()
    {
        var result = await _dialogProvider.ShowAlert("Options", new[]
        {
            "Report Challenge"
        });
        // Any other result, including a dismissed dialog, does nothing.
        if (result == "Report Challenge") await _navigator.NavigateToReport(Challenge.Id, "challenge");
    }

    /// <summary>
    /// Turns each CountryFilter entry into a LocationTag, keeping the raw entry as the tag's Id. An
    /// entry such as "12" is a country Id and is labelled with that country's name. An entry such
    /// as "12-3" is a country and a sub-region joined by '-', and is labelled with sub-region 3 of
    /// country 12. Entries whose country or sub-region is not found are skipped.
    /// </summary>
    private List<LocationTag> ParseTags()
    {
        var result = new List<LocationTag>();
        // ToDictionary throws if two countries share an Id.
        var locations = _locationManager.Countries.ToDictionary(x => x.Id, y => y);

        foreach (var filter in Challenge.CountryFilter)
        {
            var split = filter.Split('-');
            if (split.Length == 1)
            {
                // int.Parse throws on a part that is not a number, and the exception propagates
                // out of OnActivateAsync.
                if (locations.TryGetValue(int.Parse(split[0]), out var location))
                    result.Add(new LocationTag { Label = location.Name, Id = filter });
                continue;
            }

            if (!locations.TryGetValue(int.Parse(split[0]), out var country)) continue;
            // The second part is parsed again for each sub-region compared.
            var region = country.SubRegions.FirstOrDefault(x => x.Id == int.Parse(split[1]));
            if (region != null) result.Add(new LocationTag { Label = region.Name, Id = filter});
        }


        return result;
    }
}
