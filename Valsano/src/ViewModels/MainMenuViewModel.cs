/*
 * Backs the flyout menu: a fixed list of entries, each tied to a view model type, plus the current
 * user's barcode, name and initials. Picking an entry sets SelectedScreen, whose setter navigates,
 * clears the selection and raises OnClose. The header fields are filled only when a
 * RefreshMainMenuMessage arrives through the event aggregator. The constructor subscribes to it
 * with delivery on the UI thread.
 */
using Caliburn.Micro;
using Microsoft.Maui.ApplicationModel;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Messages;

namespace Valsano.ViewModels;

public class MainMenuViewModel : Screen, IHandle<RefreshMainMenuMessage>
{
    public IList<FlyoutViewModel> Items { get; set; }

    private FlyoutViewModel _selectedScreen;
    /// <summary>
    /// Navigation runs for any non-null assignment, even one equal to the current value, since the
    /// equality check only guards the change notification.
    /// </summary>
    public FlyoutViewModel SelectedScreen
    {
        get => _selectedScreen;
        set
        {
            if (value != _selectedScreen)
            {
                _selectedScreen = value;
                NotifyOfPropertyChange(() => SelectedScreen);
            }

            if (_selectedScreen != null)
            {
                // The map entry goes through NavigateToMap with the signed-in user, and the store
                // entry opens a web page in the system browser. Every other entry is shown by
                // NavigateByType.
                if (_selectedScreen.Type == typeof(MapViewModel))
                {
                    _navigationService.NavigateToMap(_valsanoSessionManager.SignedInValsanoner);
                }
                else if (_selectedScreen.Type == typeof(StoreViewModel))
                {
                    try
                    {
                        Browser.OpenAsync("https://shop.runnerstore.example");
                    }
                    catch { }
                }
                else
                {
                    _navigationService.NavigateByType(SelectedScreen.Type);
                }

                // Assigning null re-enters this setter, which clears the field and notifies, then
                // skips navigation because the field is now null. This leaves nothing selected
                // after each pick.
                SelectedScreen = null;

                // Subscribers are told after each pick, with this view model as sender.
                OnClose(this, EventArgs.Empty);
            }
        }
    }

    private string _barcode;
    public string Barcode
    {
        get => _barcode;
        set
        {
            _barcode = value;
            NotifyOfPropertyChange(() => Barcode);
        }
    }

    private string _name;
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            NotifyOfPropertyChange(() => Name);
        }
    }

    private string _avatarText;
    public string AvatarText
    {
        get => _avatarText;
        set
        {
            _avatarText = value;
            NotifyOfPropertyChange(() => AvatarText);
        }
    }

    public event EventHandler OnClose;

    private readonly INavigator _navigationService;
    private readonly IValsanoSessionManager _valsanoSessionManager;
    private readonly IValsanoUserManager _userManager;
    private readonly IEventAggregator _events;

    public MainMenuViewModel(INavigator navigationService,
        IValsanoSessionManager valsanoSessionManager,
        IValsanoUserManager userManager,
        IEventAggregator events)
    {
        _navigationService = navigationService;
        _valsanoSessionManager = valsanoSessionManager;
        _userManager = userManager;
        _events = events;

        // From construction onward, RefreshMainMenuMessage is handled, and HandleAsync runs on the
        // UI thread, so the bound header properties change there.
        _events.SubscribeOnUIThread(this);

        // Type on each entry is what the SelectedScreen setter dispatches on; only MapViewModel
        // and StoreViewModel get special handling there.
        Items =
        [
            new FlyoutViewModel { DisplayName = "Events", Icon = "pin_drop_dark.png", Type = typeof(MapViewModel) },
            new FlyoutViewModel { DisplayName = "Favourites", Icon = "favourite_dark.png", Type = typeof(ValsanosViewModel) },
            new FlyoutViewModel { DisplayName = "Friends", Icon = "group_dark.png", Type = typeof(FriendsViewModel) },
            new FlyoutViewModel { DisplayName = "Clubs", Icon = "flag_dark.png", Type = typeof(ClubsViewModel) },
            new FlyoutViewModel { DisplayName = "Leagues", Icon = "leaderboard_dark.png", Type = typeof(LeaguesViewModel), ShowSeparator = true },
            new FlyoutViewModel { DisplayName = "Reviews", Icon = "reviews_dark.png", Type = typeof(RecentReviewsViewModel) },
            new FlyoutViewModel { DisplayName = "Barcode", Icon = "qr_code_dark.png", Type = typeof(BarcodeViewModel) },
            new FlyoutViewModel { DisplayName = "Planner", Icon = "calendar_dark.png", Type = typeof(EventPlannerViewModel) },
            new FlyoutViewModel { DisplayName = "Utilities", Icon = "home_repair_service_dark.png", Type = typeof(UtilitiesViewModel), ShowSeparator = true },
            new FlyoutViewModel { DisplayName = "Store", Icon = "shopping_cart_dark.png", Type = typeof(StoreViewModel) },
            new FlyoutViewModel { DisplayName = "News", Icon = "news_dark.png", Type = typeof(NewsViewModel) },
            new FlyoutViewModel { DisplayName = "Settings", Icon = "settings_dark.png", Type = typeof(SettingsViewModel) },
            new FlyoutViewModel { DisplayName = "About", Icon = "info_dark.png", Type = typeof(AboutViewModel) },
            new FlyoutViewModel { DisplayName = "Help", Icon = "help_dark.png", Type = typeof(HelpViewModel) },
            new FlyoutViewModel { DisplayName = "Extras", Icon = "open_in_new_dark.png", Type = typeof(ExtrasViewModel) }
        ];
    }

    /// <summary>
    /// Completes synchronously; the refresh only rereads values from the user manager.
    /// </summary>
    public Task HandleAsync(RefreshMainMenuMessage message, CancellationToken cancellationToken)
    {
        RefreshMenu();

        return Task.CompletedTask;
    }

    private void RefreshMenu()
    {
        // Barcode becomes null when there is no active user, while Name and AvatarText are read
        // from the user manager regardless.
        Barcode = _userManager.ActiveUser?.FormattedBarcode;
        Name = _userManager.GetName();
        AvatarText = _userManager.GetInitials();
    }
}
