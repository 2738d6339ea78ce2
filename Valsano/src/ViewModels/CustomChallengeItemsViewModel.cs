/*
 * Backs the screen where a user builds or edits a custom challenge: a name, a description, an
 * ordered list of items, and options for volunteering, privacy and country filters. Items are
 * added and edited in a bottom sheet, and its Completed event writes the result back into Items.
 * An item that still needs an event first goes through the event search, and the chosen event
 * returns through the session manager on the next activation. The list can be reordered by drag
 * and drop or sorted by title. Done validates the input, creates or updates the challenge through
 * the API when signed in (or only locally when not), and then navigates back.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Maui.Behaviors;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Models.Requests;
using Valsano.Core.Models.Responses;
using Valsano.Framework;
using Screen = Caliburn.Micro.Screen;

namespace Valsano.ViewModels;

public class CustomChallengeItemsViewModel : Screen
{
    private readonly IDialogProvider _dialogProvider;
    private readonly INavigator _navigator;
    private readonly IValsanoSessionManager _valsanoSessionManager;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly IValsanoChallengeManager _valsanoChallengeManager;
    private readonly IToastProvider _toastProvider;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IValsanoUserManager _userManager;
    private readonly IValsanoApi _valsanoApi;

    /// <summary>
    /// Country and region filters, each with an Id of the form "country" or "country-region". They
    /// are filled once from ChallengeToEdit and replaced wholesale when the options sheet
    /// completes.
    /// </summary>
    private List<LocationTag> _tags = new List<LocationTag>();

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

    private string _description;
    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            NotifyOfPropertyChange(() => Description);
        }
    }

    /// <summary>
    /// The order of this collection is the order saved with the challenge, so drag, drop and sort
    /// all change what gets stored.
    /// </summary>
    private ObservableCollection<CustomChallengeItem> _items;
    public ObservableCollection<CustomChallengeItem> Items
    {
        get => _items;
        set
        {
            _items = value;
            NotifyOfPropertyChange(() => Items);
        }
    }

    /// <summary>
    /// Drives the empty-list state; CheckItemCount recomputes it after every load, add and delete.
    /// </summary>
    private bool _noItems;
    public bool NoItems
    {
        get => _noItems;
        set
        {
            _noItems = value;
            NotifyOfPropertyChange(() => NoItems);
        }
    }

    private bool _isLoading;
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
    /// Mirrors the options sheet and is written to the challenge as LimitToEventTypes, either empty
    /// or holding only EventType.Volunteer.
    /// </summary>
    private bool _limitToVolunteering;

    private bool _isPublic;

    public CustomChallengeType CustomChallengeType { get; set; }

    public CustomChallenge ChallengeToEdit { get; set; }

    /// <summary>
    /// The item currently being edited. If it is non-null and still in Items when a sheet
    /// completes, the result replaces it in place instead of being appended.
    /// </summary>
    public CustomChallengeItem Selected { get; set; }

    public ICommand SortCommand { get; set; }

    public ICommand DoneCommand { get; set; }

    public ICommand ItemTappedCommand { get; set; }

    public ICommand ItemDropped { get; set; }

    public ICommand ItemDragStart { get; set; }

    public ICommand HelpCommand { get; set; }

    /// <summary>
    /// The bottom sheet that is currently open, if any. Each sheet's Completed handler clears it,
    /// and deactivation closes it so the sheet does not outlive the screen.
    /// </summary>
    private BottomSheetViewModel _handle;

    /// <summary>
    /// OnActivateAsync runs again after every return from the event search. Without this flag, each
    /// of those returns would reload ChallengeToEdit and discard unsaved edits.
    /// </summary>
    private bool _firstLoad = true;

    public CustomChallengeItemsViewModel(
        IDialogProvider dialogProvider,
        INavigator navigator,
        IValsanoSessionManager valsanoSessionManager,
        IValsanoLocationManager valsanoLocationManager,
        IValsanoChallengeManager valsanoChallengeManager,
        IToastProvider toastProvider,
        IBottomSheetService bottomSheetService,
        IValsanoUserManager userManager,
        IValsanoApi valsanoApi)
    {
        _dialogProvider = dialogProvider;
        _navigator = navigator;
        _valsanoSessionManager = valsanoSessionManager;
        _valsanoLocationManager = valsanoLocationManager;
        _valsanoChallengeManager = valsanoChallengeManager;
        _bottomSheetService = bottomSheetService;
        _toastProvider = toastProvider;
        _userManager = userManager;
        _valsanoApi = valsanoApi;

        DisplayName = "Configure Challenge";

        SortCommand = new Command(async () => await Sort());

        DoneCommand = new Command(async () => await SaveAndExit());

        ItemTappedCommand = new Command<CustomChallengeItem>(ChallengeItemSelected);

        ItemDropped = new Command<CustomChallengeItem>(OnItemDropped);

        ItemDragStart = new Command<CustomChallengeItem>(OnItemDragStart);

        HelpCommand = new Command(
            async () => await NavigateToChallengeHelp()
        );

        // Starts empty rather than null, so CheckItemCount and ValidateChallenge can call Any()
        // before anything is loaded.
        Items = new ObservableCollection<CustomChallengeItem>();
    }

    /// <summary>
    /// Runs on every activation, including the return from the event search screen. A non-zero
    /// SelectedEventNumber means an event was picked there, so it is turned into an item now:
    /// Selected is updated and re-edited if it was being edited, otherwise a new Valsano item is
    /// offered.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if (_valsanoSessionManager.SelectedEventNumber > 0)
        {
            var location = _valsanoLocationManager.GetLocation(_valsanoSessionManager.SelectedEventNumber);

            if (location != null)
            {
                if (Selected != null)
                {
                    Selected.Title = location.ShortName;
                    Selected.Value = location.ShortName;
                    AddOrEditCustomItem(Selected);
                }
                else
                {
                    AddOrEditCustomItem(new CustomChallengeItem { Type = ChallengeItemType.NameEquals, Title = location.ShortName, Value = location.ShortName });
                }
            }

            // Reset so the same picked event is not turned into an item again on the next
            // activation.
            _valsanoSessionManager.SelectedEventNumber = 0;
        }

        if (_firstLoad && ChallengeToEdit != null)
        {
            Name = ChallengeToEdit.Name;
            Description = ChallengeToEdit.Description;
            Items = new ObservableCollection<CustomChallengeItem>(ChallengeToEdit.Items);
            // Volunteering is stored as an EventType.Volunteer entry in LimitToEventTypes. The save
            // methods write it back the same way, so the flag and the list stay equivalent.
            _limitToVolunteering = ChallengeToEdit.LimitToEventTypes.Any(x => x == EventType.Volunteer);
            _isPublic = ChallengeToEdit.Privacy == PrivacyMode.Public;
            ParseCountryFilter();
            _firstLoad = false;
        }

        // Runs on every activation, because an item may have been added while the screen was away.
        CheckItemCount();

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _handle?.DeactivateAsync(true);
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public void ShowFiltersAndOptions()
    {
        // The sheet gets copies of the current settings. Nothing flows back into this view model
        // until Completed fires, so dismissing the sheet another way leaves the settings
        // unchanged.
        _handle = _bottomSheetService.Show<CustomChallengeOptionsViewModel>();
        var vm = _handle as CustomChallengeOptionsViewModel;
        vm.ActivateAsync();

        // The country filter is offered only for CustomChallengeType.Custom, but existing tags are
        // still passed along and saved for other types.
        vm.ShowCountryFilter = CustomChallengeType == CustomChallengeType.Custom;
        vm.ShowLimitToVolunteering = true;
        vm.LimitToVolunteering = _limitToVolunteering;
        vm.ShowIsPublic = _userManager.UserIsSignedIn();
        vm.IsPublic = _isPublic;
        // A new challenge, or one that is not yet public, may change privacy. Once a saved
        // challenge is public, the sheet is told the privacy type cannot be changed.
        vm.CanChangePrivacyType = ChallengeToEdit == null || ChallengeToEdit.Privacy != PrivacyMode.Public;
        // A new collection, so adding or removing tags in the sheet does not touch _tags before
        // Completed copies them back.
        vm.Tags = new ObservableCollection<LocationTag>(_tags);
        vm.Completed += (s, e) =>
        {
            _limitToVolunteering = vm.LimitToVolunteering;
            _isPublic = vm.IsPublic;
            _tags = new List<LocationTag>(vm.Tags);
            _handle = null;
        };
    }

    private Task NavigateToChallengeHelp()
    {
        return _navigator.NavigateToCustomChallengeHelp(CustomChallengeType);
    }

    /// <summary>
    /// Selected is set before the dialog so that, on Edit, the sheet's Completed handler finds the
    /// item in Items and replaces it in place. Dismissing the dialog matches neither case and
    /// changes nothing.
    /// </summary>
    private async void ChallengeItemSelected(CustomChallengeItem item)
    {
        Selected = item;
        var option = await _dialogProvider.ShowAlert(item.Title, ["Edit", "Delete"]);

        switch (option)
        {
            case "Edit":
                AddOrEditCustomItem(item);
                break;
            case "Delete":
                Items.Remove(item);
                CheckItemCount();
                break;
        }
    }

    private void OnItemDropped(CustomChallengeItem itemToReplace)
    {
        // OnItemDragStart ensures that at most one item carries IsBeingDragged, so the first match
        // is the item being moved.
        var dragItem = Items.FirstOrDefault(i => i.IsBeingDragged);

        if (dragItem == null || itemToReplace == null)
            return;

        // Move takes the dragged item out and reinserts it at the target's index. For [A,B,C,D]
        // with A dropped on C, Move(0,2) gives [B,C,A,D], and with D dropped on B, Move(3,1) gives
        // [A,D,B,C]. Dropping an item on itself only clears the flag.
        if (itemToReplace != dragItem)
        {
            var indexOfItemToReplace = Items.IndexOf(itemToReplace);
            var indexOfBeingDragged = Items.IndexOf(dragItem);
            Items.Move(indexOfBeingDragged, indexOfItemToReplace);
        }

        dragItem.IsBeingDragged = false;
    }

    private void OnItemDragStart(CustomChallengeItem itemToDrag)
    {
        if (itemToDrag == null)
            return;
        
        // Clears any flag left by an earlier drag that never reached a drop.
        foreach (CustomChallengeItem item in Items)
        {
            item.IsBeingDragged = false;
        }

        itemToDrag.IsBeingDragged = true;
    }

    public void AddChallengeItem()
    {
        // Clearing Selected makes the Completed handler append the new item instead of replacing
        // one.
        Selected = null;
        AddOrEditCustomItem(null);
    }

    private void AddOrEditCustomItem(CustomChallengeItem selected)
    {
        _handle = _bottomSheetService.Show<CustomChallengeItemViewModel>();
        var vm = _handle as CustomChallengeItemViewModel;
        vm.ActivateAsync();
        // A null item is replaced by a blank one, so the sheet always has an item to fill in.
        vm.Initialise(selected ?? new CustomChallengeItem(), CustomChallengeType);
        
        vm.Completed += (s, e) =>
        {
            // An Valsano item with no value yet goes to the event search instead of being added.
            // The choice comes back through OnActivateAsync, which opens this sheet again with the
            // event filled in.
            if (vm.SelectedChallengeType.Type == ChallengeItemType.NameEquals && string.IsNullOrWhiteSpace(vm.Value))
            {
                _navigator.NavigateToSearchValsanos(new SearchValsanosNavigationArgs
                {
                    AllowSet = true,
                    EventTypeFilter = EventType.JuniorValsano
                });
            }
            else
            {
                // When the edited item is already in the list, vm.Item is removed and reinserted
                // at the index IndexOf reports for it. This keeps its position while raising
                // collection change notifications, so the list redraws the edited row.
                if (Items.Contains(Selected))
                {
                    var index = Items.IndexOf(vm.Item);
                    Items.Remove(vm.Item);
                    Items.Insert(index, vm.Item);
                }
                else
                {
                    Items.Add(vm.Item);
                }

                Selected = null;

                CheckItemCount();
                _handle = null;
            }
        };
    }

    private async Task<bool> ValidateChallenge()
    {
        // Length is measured before the trim further down, so leading and trailing spaces count
        // toward the 4 characters. The checks run in order, and only the first failure is shown.
        if (string.IsNullOrWhiteSpace(Name) || Name.Length < 4)
        {
            await _dialogProvider.ShowAlert("Alert", "Challenge name must be at least 4 characters long", "Ok");
            return false;
        }

        if (string.IsNullOrWhiteSpace(Description) || Description.Length < 4)
        {
            await _dialogProvider.ShowAlert("Alert", "Challenge description must be at least 4 characters long", "Ok");
            return false;
        }

        if (!Items.Any())
        {
            await _dialogProvider.ShowAlert("Alert", "Challenge must have at least one item", "Ok");
            return false;
        }

        Name = Name.Trim();
        Description = Description.Trim();

        return true;
    }

    /// <summary>
    /// The result is assigned as a new collection, so the Items setter notifies the view. OrderBy
    /// is stable, so items with equal titles keep their relative order. Dismissing the dialog
    /// leaves the list as it is.
    /// </summary>
    private async Task Sort()
    {
        var options = new List<string> { "Alphabetic Accending", "Alphabetic Descending" };
        var option = await _dialogProvider.ShowAlert("Sort", options);

        if (option == "Alphabetic Accending")
        {
            Items = new ObservableCollection<CustomChallengeItem>(Items.OrderBy(x => x.Title));
        }
        else if (option == "Alphabetic Descending")
        {
            Items = new ObservableCollection<CustomChallengeItem>(Items.OrderByDescending(x => x.Title));
        }
    }

    private async Task SaveAndExit()
    {
        var validationResult = await ValidateChallenge();

        // A failed validation or save leaves the user on the screen with the data intact. The
        // alert or toast has already explained the problem.
        if (validationResult)
        {
            bool result;

            if (ChallengeToEdit == null)
                result = await CreateChallenge();
            else
                result = await UpdateChallenge();

            if (result)
            {
                // Set only after a successful save, so that the challenge manager recalculates
                // progress for the changed items.
                _valsanoChallengeManager.RecalculationRequired = true;
                await _navigator.GoBack(true);
            }
        }
    }

    private async Task<bool> CreateChallenge()
    {
        if (_userManager.UserIsSignedIn())
        {        
            // IsLoading is reset before the response is checked, so the busy indicator also clears
            // when the call fails.
            IsLoading = true;
            
            var response = await _valsanoApi.CreateChallenge(new CreateUpdateChallengeRequest()
            {
                Name = Name,
                Description= Description,
                Type = CustomChallengeType,
                UserId = _userManager.AuthenticatedUser.Id,
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                Items = new List<CustomChallengeItem>(Items),
                LimitToEventTypes = !_limitToVolunteering ? new List<EventType>() : [EventType.Volunteer],
                Username = _userManager.AuthenticatedUser.Username
            });

            IsLoading = false;
                
            if (!response.Success)
            {
                _toastProvider.Show(response.Error, true);
                return false;
            }
                
            // The local copy takes its Id from the server response and starts at Version 1, which
            // UpdateChallenge later sends as CurrentVersion.
            var challenge = new CustomChallenge
            {
                Id = response.Data.Id,
                Name = Name,
                Description = Description,
                Type = CustomChallengeType,
                Items = new List<CustomChallengeItem>(Items),
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                LimitToEventTypes = !_limitToVolunteering ? [] : [EventType.Volunteer],
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CreatedDate = DateTime.UtcNow,
                UpdatedDate = DateTime.UtcNow,
                UserId = _userManager.AuthenticatedUser.Id,
                LastSyncDate = DateTime.UtcNow,
                Version = 1,
                Username = _userManager.AuthenticatedUser.Username,
                IsOwned = true
            };

            if (ChallengeToEdit != null)
            {
                // The user has created a new challenge and saved the old one in the cloud.
                // We now need to delete the old one locally and save the new one.
                _valsanoChallengeManager.RemoveCustomChallenge(ChallengeToEdit.Id);
                // The selected challenge's Id is moved to the server Id so that it still points at
                // the replacement entry.
                _valsanoChallengeManager.SelectedChallenge.Id = challenge.Id;
            }
                
            _valsanoChallengeManager.AddOrUpdateCustomChallenge(challenge);
        }
        else
        {
            // A signed-out challenge gets a local Guid and no UserId. Once the user signs in,
            // UpdateChallenge sees the empty UserId and sends it to CreateChallenge instead of the
            // update call.
            var challenge = new CustomChallenge
            {
                Id = Guid.NewGuid().ToString(),
                Name = Name,
                Description = Description,
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                LimitToEventTypes = !_limitToVolunteering ? [] : [EventType.Volunteer],
                Type = CustomChallengeType,
                Items = new List<CustomChallengeItem>(Items),
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CreatedDate = DateTime.UtcNow,
                UpdatedDate = DateTime.UtcNow,
            };

            _valsanoChallengeManager.AddOrUpdateCustomChallenge(challenge);   
        }
        
        _toastProvider.Show("Challenge created", false);

        return true;
    }

    /// <summary>
    /// Reached only when ChallengeToEdit is set. The signed-in path saves through the API and then
    /// caches the result; the signed-out path only rewrites the local copy.
    /// </summary>
    private async Task<bool> UpdateChallenge()
    {
        if (_userManager.UserIsSignedIn())
        {
            if (string.IsNullOrWhiteSpace(ChallengeToEdit.UserId))
            {
                // This was created while the user was offline. We'll create the challenge again
                // which will add / update the local cache.
                return await CreateChallenge();
            }

            IsLoading = true;

            var response = await _valsanoApi.UpdateChallenge(ChallengeToEdit.Id, new CreateUpdateChallengeRequest()
            {
                Name = Name,
                Description= Description,
                Type = CustomChallengeType,
                UserId = _userManager.AuthenticatedUser.Id,
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                Items = new List<CustomChallengeItem>(Items),
                LimitToEventTypes = !_limitToVolunteering ? new List<EventType>() : [EventType.Volunteer],
                CurrentVersion = ChallengeToEdit.Version,
                Username = _userManager.AuthenticatedUser.Username
            });

            IsLoading = false;

            if (!response.Success)
            {
                _toastProvider.Show(response.Error, true);
                return false;
            }

            var challenge = new CustomChallenge
            {
                Id = ChallengeToEdit.Id,
                Name = Name,
                Description = Description,
                Type = CustomChallengeType,
                Items = new List<CustomChallengeItem>(Items),
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                LimitToEventTypes = !_limitToVolunteering ? [] : [EventType.Volunteer],
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CreatedDate = ChallengeToEdit.CreatedDate,
                UpdatedDate = DateTime.UtcNow,
                UserId = _userManager.AuthenticatedUser.Id,
                LastSyncDate = DateTime.UtcNow,
                Version = response.Data.Version,
                Username = _userManager.AuthenticatedUser.Username,
                IsOwned = ChallengeToEdit.IsOwned
            };

            _valsanoChallengeManager.AddOrUpdateCustomChallenge(challenge);
        }
        else
        {
            // Offline edits keep the old UserId, LastSyncDate and Version, and only UpdatedDate
            // moves forward. IsOwned is carried over in both branches.
            var challenge = new CustomChallenge
            {
                Id = ChallengeToEdit.Id,
                Name = Name,
                Description = Description,
                Type = CustomChallengeType,
                Items = new List<CustomChallengeItem>(Items),
                CountryFilter = _tags.Select(x => x.Id).ToList(),
                LimitToEventTypes = !_limitToVolunteering ? [] : [EventType.Volunteer],
                Privacy = _isPublic ? PrivacyMode.Public : PrivacyMode.Private,
                CreatedDate = ChallengeToEdit.CreatedDate,
                UpdatedDate = DateTime.UtcNow,
                UserId = ChallengeToEdit.UserId,
                LastSyncDate = ChallengeToEdit.LastSyncDate,
                Version = ChallengeToEdit.Version,
                IsOwned = ChallengeToEdit.IsOwned
            };

            _valsanoChallengeManager.AddOrUpdateCustomChallenge(challenge);            
        }
        
        _toastProvider.Show("Challenge updated", false);
        
        return true;
    }

    /// <summary>
    /// Turns the stored filter Ids back into labelled tags. "12" looks up country 12 and uses its
    /// name. "12-3" looks up sub-region 3 of country 12 and uses the region's name. An Id whose
    /// country or region is not found is dropped and so is missing on the next save.
    /// </summary>
    private void ParseCountryFilter()
    {
        var countries = _valsanoLocationManager.Countries.ToDictionary(x => x.Id, y => y);

        foreach (var filter in ChallengeToEdit.CountryFilter)
        {
            var ids = filter.Split('-');
            // Only the first two parts are read. An Id with more than one dash is treated as
            // country-region, and the remaining parts are ignored.
            if (ids.Length == 1)
            {
                if (countries.TryGetValue(int.Parse(ids[0]), out var country))
                {
                    _tags.Add(new LocationTag { Label = country.Name, Id = filter });
                }
            }
            else
            {
                if (countries.TryGetValue(int.Parse(ids[0]), out var country))
                {
                    var region = country.SubRegions.FirstOrDefault(x => x.Id == int.Parse(ids[1]));
                    if (region != null)
                    {
                        _tags.Add(new LocationTag { Label = region.Name, Id = filter });
                    }
                }
            }
        }
    }

    private void CheckItemCount()
    {
        NoItems = !Items.Any();
    }
}
