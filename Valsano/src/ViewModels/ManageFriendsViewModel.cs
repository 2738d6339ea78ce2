/*
 * Lists the stored users that are not active as friends, sorted by name and narrowed by a search
 * string, and offers per-friend actions through an alert. SetFriends builds ManageFriend rows from
 * the user manager, asking the supporter manager about each barcode, and gives them to the
 * filterable collection. Setting SearchQuery reapplies the filter and raises NoFriends, which
 * reads the filtered items. FriendSelected clears the selection, shows options that depend on
 * whether an active user exists and on the friend's feed state, then navigates, toggles feed
 * inclusion or removes the user and rebuilds the list.
 */
using System.Globalization;
using System.Windows.Input;
using Caliburn.Micro;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using Valsano.Models;

namespace Valsano.ViewModels
{
    public class ManageFriendsViewModel : Screen
    {
        private ManageFriend _selectedFriend;
        private string _searchQuery;
        private readonly INavigator _navigationService;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IDialogProvider _dialogProvider;
        private readonly ISupporterManager _supporterManager;

        public ManageFriend SelectedFriend
        {
            get => _selectedFriend;
            set
            {
                _selectedFriend = value;
                NotifyOfPropertyChange(() => SelectedFriend);
            }
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                _searchQuery = value;
                // Filtering runs before the notifications so that NoFriends already reflects the
                // new query when the view reads it again.
                Friends.Filter();
                NotifyOfPropertyChange(() => SearchQuery);
                NotifyOfPropertyChange(() => NoFriends);
            }
        }

        /// <summary>
        /// Computed from the filtered items, so every place that changes them must raise a change
        /// notification for it by hand.
        /// </summary>
        public bool NoFriends => !Friends.FilteredItems.Any();

        public FilterableCollection<ManageFriend> Friends { get; private set; }

        public ICommand SearchCommand { get; set; }


        public ManageFriendsViewModel(INavigator navigationService,
            IValsanoUserManager valsanoUserManager,
            IDialogProvider dialogProvider,
            ISupporterManager supporterManager)
        {
            _navigationService = navigationService;
            _valsanoUserManager = valsanoUserManager;
            _dialogProvider = dialogProvider;
            _supporterManager = supporterManager;
            DisplayName = "Manage Friends";

            SearchCommand = new Command(() =>
            {
                // An empty query makes the filter predicate pass every item, so this clears the
                // search.
                SearchQuery = string.Empty;
            });

            Friends = new FilterableCollection<ManageFriend>((x) =>
            {
                // The predicate reads _searchQuery when it runs; it matches when the query occurs
                // anywhere in the name, ignoring case, accents and symbols, so "jose" matches
                // "José", and a null or empty query matches everyone.
                return !string.IsNullOrEmpty(_searchQuery) ? CultureInfo.InvariantCulture.CompareInfo.IndexOf(x.Name, _searchQuery, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols) >= 0 : true;
            });
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            SetFriends();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task AddFriend()
        {
            await _navigationService.NavigateToUsers(false);
        }

        public async Task FriendSelected()
        {
            if (SelectedFriend == null)
            {
                return;
            }

            var friend = SelectedFriend;
            SelectedFriend = null;

            var options = new List<string>
            {
                "Profile",
            };
            // Compare is offered only when there is an active user to compare the friend against.
            if (_valsanoUserManager.ActiveUser != null)
            {
                options.Add("Compare");
            }

            // The label shows the current feed state and is also the key the branches below match
            // on.
            options.Add(friend.IsIncludedInFeed ? "Exclude From Feed" : "Include In Feed");

            options.Add("Remove");
            var alertResult = await _dialogProvider.ShowAlert(friend.Name, options);
            if (alertResult == "Profile")
            {
                await _navigationService.NavigateToProfile(friend.Name, friend.Barcode);
            }
            else if (alertResult == "Compare")
            {
                await _navigationService.NavigateToCompare(friend.Barcode);
            }
            else if (alertResult == "Include In Feed")
            {
                // Including can be refused, in which case the call returns false, the row keeps
                // its flag and the limit alert is shown; the local flag is flipped only on
                // success.
                if (!_valsanoUserManager.ToggleIncludedInFeed(friend.Barcode, true))
                {
                    await _dialogProvider.ShowAlert("Limit Reached", "You've reached your feed limit, exclude some friends to add more", "OK");
                }
                else
                {
                    friend.IsIncludedInFeed = !friend.IsIncludedInFeed;
                }
            }
            else if (alertResult == "Exclude From Feed")
            {
                // Excluding does not check the result and always flips the local flag.
                _valsanoUserManager.ToggleIncludedInFeed(friend.Barcode, false);
                friend.IsIncludedInFeed = !friend.IsIncludedInFeed;
            }
            else if (alertResult == "Remove")
            {
                _valsanoUserManager.RemoveUser(friend.Barcode);
                // The whole list is rebuilt from the manager rather than removing the one row.
                SetFriends();
            }
        }

        private void SetFriends()
        {
            // Rows are new ManageFriend objects, so changing them does not update the manager;
            // feed changes above therefore go through ToggleIncludedInFeed as well.
            Friends.Items = _valsanoUserManager.Users.Where(x => !x.IsActive).OrderBy(x => x.Name).Select(x => new ManageFriend
            {
                Name = x.Name,
                Barcode = x.Barcode,
                FormattedBarcode = x.FormattedBarcode,
                IsIncludedInFeed = x.IsIncludedInFeed,
                IsSupporter = _supporterManager.IsPatreon(x.Barcode),
            }).ToList();
            // The item set was replaced, so the empty-state flag has to be raised again.
            NotifyOfPropertyChange(() => NoFriends);
        }
    }
}
