/*
 * Shows the challenge that the challenge manager currently has selected. Render copies its name,
 * description, progress, completion text and items into bindable properties, and the constructor
 * and OnActivateAsync both call it. Tapping an item can open the map with location filters built
 * from that item, or from every findable item of the same type, plus the challenge's own region
 * filters. The two commands either swap the visible list between all items and incomplete ones, or
 * offer edit, delete, enable and disable actions. Those actions change stored or remote data and
 * set the manager's RecalculationRequired flag.
 */
using Caliburn.Micro;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Input;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using CommunityToolkit.Maui.Core.Extensions;

namespace Valsano.ViewModels
{
    public class ChallengeViewModel : Screen
    {
        /// <summary>
        /// Set once in the constructor; the manager's SelectedChallenge is read by every display
        /// value and action below, so it must be non-null when this view model is built.
        /// </summary>
        private readonly IValsanoChallengeManager _valsanoChallengeManager;
        private readonly IDialogProvider _dialogProvider;
        private readonly INavigator _navigator;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IToastProvider _toastProvider;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoUserManager _valsanoUserManager;
        private readonly IValsanoApi _valsanoApi;
        private string _description;
        private string _progress;
        private bool _isComplete;
        private string _completionText;
        private double _percentageCompleteFractional;
        private ObservableCollection<ValsanoChallengeItem> _visibleChallengeItems;
        private ValsanoChallengeItem _selectedChallengeItem;
        private bool _isLoading;

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        public string Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
            }
        }

        public bool IsComplete
        {
            get => _isComplete;
            set
            {
                _isComplete = value;
                NotifyOfPropertyChange(() => IsComplete);
            }
        }

        public string CompletionText
        {
            get => _completionText;
            set
            {
                _completionText = value;
                NotifyOfPropertyChange(() => CompletionText);
            }
        }

        public double PercentageCompleteFractional
        {
            get => _percentageCompleteFractional;
            set
            {
                _percentageCompleteFractional = value;
                NotifyOfPropertyChange(() => PercentageCompleteFractional);
            }
        }

        /// <summary>
        /// Changing the list also raises NoItems, because NoItems is computed from this collection
        /// and has no backing field of its own.
        /// </summary>
        public ObservableCollection<ValsanoChallengeItem> VisibleChallengeItems
        {
            get => _visibleChallengeItems;
            set
            {
                _visibleChallengeItems = value;
                NotifyOfPropertyChange(() => VisibleChallengeItems);
                NotifyOfPropertyChange(() => NoItems);
            }
        }

        /// <summary>
        /// SelectionChanged sets this back to null right after reading it, so it holds a value only
        /// between a tap and that call.
        /// </summary>
        public ValsanoChallengeItem SelectedChallengeItem
        {
            get => _selectedChallengeItem;
            set
            {
                _selectedChallengeItem = value;
                NotifyOfPropertyChange(() => SelectedChallengeItem);
            }
        }

        /// <summary>
        /// Set to true only while EditChallenge or DeleteChallenge waits on an API call, and
        /// cleared before any toast or navigation that follows.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
            }
        }

        /// <summary>
        /// True both when the list was never assigned and when it is empty, for example after Hide
        /// Completed on a fully finished challenge.
        /// </summary>
        public bool NoItems => VisibleChallengeItems == null || !VisibleChallengeItems.Any();

        /// <summary>
        /// Not assigned in this class; it is passed to BuildCustomChallenge and to map navigation.
        /// </summary>
        public ValsanonerDetailed Valsanoner { get; set; }

        public ICommand FilterCommand { get; set; }

        public ICommand MoreCommand { get; set; }

        public ChallengeViewModel(
            IValsanoChallengeManager valsanoChallengeManager,
            IDialogProvider dialogProvider,
            INavigator navigator,
            IValsanoSettingsManager valsanoSettingsManager,
            IToastProvider toastProvider,
            IValsanoLocationManager valsanoLocationManager,
            IValsanoUserManager valsanoUserManager,
            IValsanoApi valsanoApi)
        {
            _valsanoChallengeManager = valsanoChallengeManager;
            _dialogProvider = dialogProvider;
            _navigator = navigator;
            _valsanoSettingsManager = valsanoSettingsManager;
            _toastProvider = toastProvider;
            _valsanoLocationManager = valsanoLocationManager;
            _valsanoUserManager = valsanoUserManager;
            _valsanoApi = valsanoApi;
            // Render runs before the commands are created and reads SelectedChallenge directly.
            Render();
            FilterCommand = new Command(async () => await ShowFilterOptions());
            MoreCommand = new Command(async () => await ShowMoreOptions());
        }

        /// <summary>
        /// When something has set RecalculationRequired and the selected challenge is custom, the
        /// challenge is rebuilt from its stored definition for Valsanoner and the screen is
        /// redrawn. Non-custom challenges are not redrawn here, and the flag is not reset. First
        /// throws if no stored custom challenge has the selected id.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_valsanoChallengeManager.RecalculationRequired &&
                _valsanoChallengeManager.SelectedChallenge.IsCustom)
            {
                var customChallenge = _valsanoChallengeManager.CustomChallenges.First(x=>x.Id == _valsanoChallengeManager.SelectedChallenge.Id);
                _valsanoChallengeManager.BuildCustomChallenge(Valsanoner, customChallenge);
                Render();
            }

            return base.OnActivateAsync(cancellationToken);
        }

        public async Task SelectionChanged()
        {
            if (SelectedChallengeItem == null)
            {
                return;
            }

            // The item is copied before the selection is cleared, so the rest of the method works
            // on the tapped item.
            var selected = SelectedChallengeItem;
            SelectedChallengeItem = null;
            // Items that cannot find events end here, with no dialog.
            if (!selected.CanFindEvents)
            {
                return;
            }

            // The result is compared with the exact option strings. Any other result falls through
            // both branches and does nothing.
            var result = await _dialogProvider.ShowAlert("Filter", new[] {"Find events for this item", "Find events for all missing items of the same type"});
            if (result == "Find events for this item")
            {
                // Builds one tag from the item's Value. EventNumberEquals parses Value as an int,
                // so a non-numeric value throws. Types not listed give an empty list, leaving only
                // the region filters below.
                var items = selected.ItemType switch
                {
                    ChallengeItemType.NameEquals => new List<LocationTag> { LocationFilters.GetExactNameFilter(new[] { selected.Value }) },
                    ChallengeItemType.NameStartsWith => new List<LocationTag> { LocationFilters.GetStartsWithFilter(new[] { selected.Value }) },
                    ChallengeItemType.NameEndsWith => new List<LocationTag> { LocationFilters.GetEndsWithFilter(new[] { selected.Value }) },
                    ChallengeItemType.NameContains => new List<LocationTag> { LocationFilters.GetContainsFilter(new[] { selected.Value }) },
                    ChallengeItemType.NameIsIn => new List<LocationTag> { LocationFilters.GetIsInFilter(new[] { selected.Value }) },
                    ChallengeItemType.EventNumberEquals => new List<LocationTag> { LocationFilters.GetEventNumberFilter(new[] { int.Parse(selected.Value) }) },
                    ChallengeItemType.InRegion => new List<LocationTag> { GetTagForRegion(selected.Value) },
                    _ => new List<LocationTag> { }
                };

                // The challenge's region filters are appended after the item tag. Filters that
                // GetTagForRegion cannot resolve are skipped.
                foreach (var regionFilter in _valsanoChallengeManager.SelectedChallenge.RegionFilters)
                {
                    var tag = GetTagForRegion(regionFilter);
                    if (tag != null)
                    {
                        items.Add(tag);
                    }
                }

                await _navigator.NavigateToMap(Valsanoner, new MapNavigationArgs
                {
                    LocationTags = items
                });
            }
            else if (result == "Find events for all missing items of the same type")
            {
                // CanFindEvents is the only per-item test besides the type match, and it already
                // leaves out completed items.
                var selectedChallengeItems = _valsanoChallengeManager.SelectedChallenge.Items.Where(x =>
                    x.CanFindEvents &&
                    selected.ItemType == x.ItemType);

                // One tag is built for all matching values. For example, three NameStartsWith
                // items with values A, B and C give a single starts-with filter over A, B and C.
                // InRegion is the exception: it adds one tag per item.
                var items = new List<LocationTag>();
                if (selected.ItemType == ChallengeItemType.NameEquals)
                {
                    items.Add(LocationFilters.GetExactNameFilter(selectedChallengeItems.Select(x =>x.Value)));
                }
                if (selected.ItemType == ChallengeItemType.NameStartsWith)
                {
                    items.Add(LocationFilters.GetStartsWithFilter(selectedChallengeItems.Select(x =>x.Value)));
                }
                if (selected.ItemType == ChallengeItemType.NameEndsWith)
                {
                    items.Add(LocationFilters.GetEndsWithFilter(selectedChallengeItems.Select(x =>x.Value)));
                }
                if (selected.ItemType == ChallengeItemType.NameContains)
                {
                    items.Add(LocationFilters.GetContainsFilter(selectedChallengeItems.Select(x =>x.Value)));
                }
                if (selected.ItemType == ChallengeItemType.NameIsIn)
                {
                    items.Add(LocationFilters.GetIsInFilter(selectedChallengeItems.Select(x =>x.Value)));
                }
                if (selected.ItemType == ChallengeItemType.EventNumberEquals)
                {
                    items.Add(LocationFilters.GetEventNumberFilter(selectedChallengeItems.Select(x =>int.Parse(x.Value))));
                }
                if (selected.ItemType == ChallengeItemType.InRegion)
                {
                    items.AddRange(selectedChallengeItems.Select(x=>GetTagForRegion(x.Value)));
                }

                foreach (var regionFilter in _valsanoChallengeManager.SelectedChallenge.RegionFilters)
                {
                    var tag = GetTagForRegion(regionFilter);
                    if (tag != null)
                    {
                        items.Add(tag);
                    }
                }

                await _navigator.NavigateToMap(Valsanoner, new MapNavigationArgs
                {
                    LocationTags = items
                });
            }
        }

        /// <summary>
        /// The filter is a numeric country id, optionally followed by a dash and a numeric
        /// sub-region id. For "12" the result is a tag for country 12. For "12-3" it is a tag for
        /// sub-region 3 of country 12. Parts after the second are ignored. The result is null when
        /// the country or sub-region is not found, and int.Parse throws on a non-numeric part.
        /// </summary>
        private LocationTag GetTagForRegion(string filter)
        {
            var parts = filter.Split('-');
            var country = _valsanoLocationManager.Countries.FirstOrDefault(x=>x.Id == int.Parse(parts[0]));
            if (country != null)
            {
                if (parts.Length == 1)
                {
                    return new LocationTag
                    {
                        Id = "Region-" + country.Name,
                        Label = country.Name
                    };
                }

                var subRegion = country.SubRegions.FirstOrDefault(x=>x.Id == int.Parse(parts[1]));
                if (subRegion != null)
                {
                    return new LocationTag
                    {
                        Id = "Region-" + subRegion.Name,
                        Label = subRegion.Name
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the selected challenge into the bindable properties. It must run again after the
        /// challenge is rebuilt, since nothing here observes the challenge itself.
        /// </summary>
        private void Render()
        {
            DisplayName = _valsanoChallengeManager.SelectedChallenge.Name;
            Description = _valsanoChallengeManager.SelectedChallenge.Description;
            Progress = _valsanoChallengeManager.SelectedChallenge.Progress;
            // Only an exact 100 counts as complete; 99.9 leaves IsComplete false and
            // CompletionText empty.
            IsComplete = _valsanoChallengeManager.SelectedChallenge.PercentageComplete == 100;
            // Not complete gives an empty string. Complete with no date available gives
            // "Completed". Otherwise the result is "Completed " followed by the completion date as
            // rendered by ToDateAgo with the dd MMMM yyyy pattern.
            CompletionText = IsComplete
                ? _valsanoChallengeManager.SelectedChallenge.CompletionDateUnavailable
                    ? "Completed"
                    : "Completed " +
                      DateParser.ToDateAgo(_valsanoChallengeManager.SelectedChallenge.CompletionDate, "dd MMMM yyyy")
                : string.Empty;
            PercentageCompleteFractional = _valsanoChallengeManager.SelectedChallenge.PercentageCompleteFractional;
            // A fresh copy of all items, so rendering drops any Hide Completed filter applied
            // earlier.
            VisibleChallengeItems = new ObservableCollection<ValsanoChallengeItem>(_valsanoChallengeManager.SelectedChallenge.Items);
        }

        /// <summary>
        /// Both choices rebuild the list from the challenge's full item set, so the filters do not
        /// stack; any other dialog result leaves the list as it is.
        /// </summary>
        private async Task ShowFilterOptions()
        {
            var result = await _dialogProvider.ShowAlert("Filter", new[] {"Show All", "Hide Completed"});
            if (result == "Show All")
            {
                VisibleChallengeItems =
                    new ObservableCollection<ValsanoChallengeItem>(_valsanoChallengeManager.SelectedChallenge.Items);
            }
            else if (result == "Hide Completed")
            {
               VisibleChallengeItems =
                    new ObservableCollection<ValsanoChallengeItem>(_valsanoChallengeManager.SelectedChallenge.Items.Where(x=>!x.IsComplete));
            }
        }

        /// <summary>
        /// Edit and Delete are offered only for custom challenges. Exactly one of Enable or Disable
        /// is offered, depending on whether the challenge id is already in the disabled list.
        /// </summary>
        private async Task ShowMoreOptions()
        {
            var options = new List<string>();
            if (_valsanoChallengeManager.SelectedChallenge.IsCustom)
            {
                options.Add("Edit");
                options.Add("Delete");
            }

            if (_valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges.Any(x =>
                    x.Id == _valsanoChallengeManager.SelectedChallenge.Id))
            {
                options.Add("Enable");
            }
            else
            {
                options.Add("Disable");
            }

            var result = await _dialogProvider.ShowAlert("Options", options);
            if (result == "Edit")
            {
                await EditChallenge();
            }
            else if (result == "Delete")
            {
                await DeleteChallenge();
            }
            else if (result == "Disable")
            {
                DisableChallenge();
            }
            else if (result == "Enable")
            {
                EnableChallenge();
            }
        }

        /// <summary>
        /// Reached only through the Edit option, which exists only for custom challenges, so First
        /// is expected to find the stored challenge. CanEdit receives the sign-in state, and a
        /// refusal shows the downloaded-challenge alert.
        /// </summary>
        private async Task EditChallenge()
        {
            var customChallenge =
                _valsanoChallengeManager.CustomChallenges.First(x => x.Id == _valsanoChallengeManager.SelectedChallenge.Id);

            if (customChallenge.CanEdit(_valsanoUserManager.UserIsSignedIn()))
            {
                // A synced challenge is fetched again from the API before editing, stamped with
                // the current UTC time, marked as owned, and stored before navigation. An unsynced
                // one is edited from the local copy.
                if (customChallenge.HasBeenSynced)
                {
                    IsLoading = true;
                    var response = await _valsanoApi.GetChallenge(customChallenge.Id, customChallenge.UserId);
                    if (response.Success)
                    {
                        response.Data.LastSyncDate = DateTime.UtcNow;
                        response.Data.IsOwned = true;
                        _valsanoChallengeManager.AddOrUpdateCustomChallenge(response.Data);
                        IsLoading = false;
                        await _navigator.NavigateToCustomChallengeItems(response.Data.Type, response.Data);
                    }
                    else
                    {
                        IsLoading = false;
                        _toastProvider.Show(response.Error, true);
                        // A 404 means the server no longer has the challenge. The local copy is
                        // removed, recalculation is flagged, and the screen goes back, because the
                        // challenge it shows no longer exists.
                        if (response.StatusCode == HttpStatusCode.NotFound)
                        {
                            _valsanoChallengeManager.RemoveCustomChallenge(customChallenge.Id);
                            _valsanoChallengeManager.RecalculationRequired = true;
                            await _navigator.GoBack(true);
                        }
                    }
                }
                else
                {
                    await _navigator.NavigateToCustomChallengeItems(customChallenge.Type, customChallenge);
                }
            }
            else
            {
                await _dialogProvider.ShowAlert("Alert", "You cannot edit downloaded challenges", "Ok");
            }
        }

        /// <summary>
        /// A false result from the confirmation returns without any change; only a true result goes
        /// on to delete.
        /// </summary>
        private async Task DeleteChallenge()
        {
            var confirm = await _dialogProvider.ShowAlert("Delete Challenge", "Are you sure?", "No", "Yes");
            if (!confirm)
            {
                return;
            }

            var customChallenge =
                        _valsanoChallengeManager.CustomChallenges.First(x => x.Id == _valsanoChallengeManager.SelectedChallenge.Id);

            // The server is contacted only when the user is signed in and the challenge has been
            // synced. The owner deletes it; anyone else unsubscribes using the authenticated
            // user's id. On failure the error is shown and the local copy is kept. Unsigned or
            // unsynced challenges are only removed locally.
            if (_valsanoUserManager.UserIsSignedIn() && customChallenge.HasBeenSynced)
            {
                IsLoading = true;

                if (customChallenge.IsOwned)
                {
                    var deleteResponse = await _valsanoApi.DeleteChallenge(customChallenge.Id, customChallenge.UserId);
                    IsLoading = false;
                    if (!deleteResponse.Success)
                    {
                        _toastProvider.Show(deleteResponse.Error, true);
                        return;
                    }
                }
                else
                {
                    var unsubscribeResponse = await _valsanoApi.UnsubscribeFromChallenge(customChallenge.Id, customChallenge.UserId, _valsanoUserManager.AuthenticatedUser.Id);
                    IsLoading = false;
                    if (!unsubscribeResponse.Success)
                    {
                        _toastProvider.Show(unsubscribeResponse.Error, true);
                        return;
                    }
                }
            }

            // Removal is by the selected id. Recalculation is flagged so other screens rebuild
            // before this screen is left.
            _valsanoChallengeManager.RemoveCustomChallenge(_valsanoChallengeManager.SelectedChallenge.Id);
            _valsanoChallengeManager.RecalculationRequired = true;
            _toastProvider.Show("Challenge deleted", false);
            await _navigator.GoBack(true);
        }

        /// <summary>
        /// No duplicate check is made here, since the menu offers Disable only when the id is
        /// absent. The settings are saved before recalculation is flagged, but this screen is not
        /// redrawn.
        /// </summary>
        private void DisableChallenge()
        {
            _valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges.Add(
                new DisabledChallenge {Id = _valsanoChallengeManager.SelectedChallenge.Id});
            _valsanoSettingsManager.Save();
            _valsanoChallengeManager.RecalculationRequired = true;
            _toastProvider.Show("Challenge disabled", false);
        }

        private void EnableChallenge()
        {
            // Replaces the list with one that keeps every entry except those with the selected id,
            // so any duplicates are removed too.
            _valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges =
                _valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges.Where(x =>
                    x.Id != _valsanoChallengeManager.SelectedChallenge.Id).ToList();
            _valsanoSettingsManager.Save();
            _valsanoChallengeManager.RecalculationRequired = true;
            _toastProvider.Show("Challenge enabled", false);
        }
    }
}
