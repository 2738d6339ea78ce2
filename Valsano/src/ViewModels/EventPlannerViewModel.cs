/*
 * Shows a list of planner dates taken from the planner manager and lets the user fill a date with
 * an event, mark it not attending, edit its notes and tags, or clear it. Items are filtered from
 * the manager's dictionary by the two planner settings, and the list is rebuilt on refresh or when
 * those settings have changed since the last build. Choosing an event leaves this screen for a map
 * or search page and remembers the date in _lastSelectedDate. On return, OnActivateAsync reads the
 * event number left in the session manager and fills that date. Every edit goes through the
 * manager's ChangeItem and sets _isDirty, so deactivation calls Sync only once some edit has set
 * that flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Command = Microsoft.Maui.Controls.Command;

namespace Valsano.ViewModels;

public class EventPlannerViewModel : Screen
{
    /// <summary>
    /// Also used as the screen's DisplayName, which the constructor sets.
    /// </summary>
    public const string Name = "Planner";
    public const string Icon = "calendar_dark.png";

    private ObservableCollection<EventPlannerItem> _items;
    private EventPlannerItem _selectedItem;
    private bool _isLoading;
    /// <summary>
    /// Date whose slot is being filled while the user is away on the map or search page;
    /// OnActivateAsync reads it back to find the item that receives the chosen event.
    /// </summary>
    private EventDate _lastSelectedDate;

    // These flags are used in OnActivateAsync to see if the items list needs to be refreshed
    private bool _includeSundays;
    private bool _includeSpecialEvents;
    /// <summary>
    /// Set by every edit and never cleared here, so after the first change each later deactivation
    /// calls Sync.
    /// </summary>
    private bool _isDirty;

    private readonly INavigator _navigator;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoSessionManager _valsanoSessionManager;
    private readonly IValsanoSettingsManager _valsanoSettingsManager;
    private readonly IEventPlannerManager _eventPlannerManager;

    public ObservableCollection<EventPlannerItem> Items
    {
        get => _items;
        set
        {
            _items = value;
            NotifyOfPropertyChange(() => Items);
        }
    }

    public EventPlannerItem SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            NotifyOfPropertyChange(() => SelectedItem);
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

    public ICommand SettingsCommand { get; set; }
    public ICommand RefreshCommand { get; private set; }

    public EventPlannerViewModel(INavigator navigator,
        IValsanoLocationManager valsanoLocationManager,
        IDialogProvider dialogProvider,
        IValsanoSessionManager valsanoSessionManager,
        IValsanoSettingsManager valsanoSettingsManager,
        IEventPlannerManager eventPlannerManager)
    {
        _navigator = navigator;
        _valsanoLocationManager = valsanoLocationManager;
        _dialogProvider = dialogProvider;
        _valsanoSessionManager = valsanoSessionManager;
        _valsanoSettingsManager = valsanoSettingsManager;
        _eventPlannerManager = eventPlannerManager;
        DisplayName = Name;

        SettingsCommand = new Command(async () => await _navigator.NavigateToEventPlannerOptions());
        // Within this screen, Load is reached only through this command, and Load is also what
        // clears IsLoading.
        RefreshCommand = new Command(async () => await Load());
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // If we don't have any locations, then the user has been logged out
        if (_valsanoLocationManager.Locations == null || !_valsanoLocationManager.Locations.Any())
        {
            // Returning here skips the base activation for this screen.
            return _navigator.GoBack();
        }

        if (Items == null)
        {
            // No list has been built yet, so the loading state stays on until Load finishes and
            // clears it.
            IsLoading = true;
        }
        // If the flags have changed then we need to refresh the list
        else if (_includeSundays != _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSundays ||
            _includeSpecialEvents != _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSpecialEvents)
        {
            // RefreshItems also stores the current flags, so the next activation compares against
            // them.
            RefreshItems();
        }
        // Otherwise we might be chosing an event for the given date
        // In this case, we need to update the selected item for that date
        else if (_lastSelectedDate != null && _valsanoSessionManager.SelectedEventNumber > 0)
        {
            // Matches on the Date part of the remembered EventDate. If the rebuilt list no longer
            // holds that date, nothing is filled and the session's event number is left as it is.
            var selectedItem = Items.FirstOrDefault(x => x.Date == _lastSelectedDate.Date);
            if (selectedItem != null)
            {
                var itemIndex = Items.IndexOf(selectedItem);
                // The new item keeps the old notes and tags, takes the chosen event number and is
                // marked Planned.
                var filledItem = _eventPlannerManager.CreateItem(
                    _valsanoSessionManager.SelectedEventNumber, _lastSelectedDate, selectedItem.Notes, PlannerItemStatus.Planned, selectedItem.Tags);
                ReplaceItem(itemIndex, filledItem);

                // Reset the selected run number so we don't duplicate if the user chooses another run
                _valsanoSessionManager.SelectedEventNumber = 0;
            }
        }

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Sync runs only after some edit has set the flag since this view model was built.
        if (_isDirty)
        {
            _eventPlannerManager.Sync();
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Handles a tap on a list row. The selection is cleared at once so the same row can raise a
    /// new selection, and then an action sheet offers choices that depend on whether the date is
    /// already filled.
    /// </summary>
    public async Task ItemSelected()
    {
        if (SelectedItem == null) return;

        var selected = SelectedItem;
        SelectedItem = null;

        // If already selected then allow for removal
        if (selected.IsFilled)
        {
            var options = new List<string>
                    {
                        "Change",
                        "Notes",
                        "Remove"
                    };
            // View and Tags are put at the front only when an event is planned; any other filled
            // item gets just Change, Notes and Remove.
            if (selected.EventPlanned)
            {
                options.Insert(0, "View");
                options.Insert(1, "Tags");
            }

            var chosenOption = await _dialogProvider.ShowAlert(selected.FormattedDate, options);
            if (chosenOption == "View")
            {
                // The location is looked up by the item's event number.
                await _navigator.NavigateToCourse(_valsanoLocationManager.GetLocation(selected.EventNumber));
            }
            else if (chosenOption == "Tags")
            {
                // Define the default set of tags to show
                var defaultTags = new List<string>(3) { "Running", "Walking", "Volunteering" };
                // Example: with existing tags "running" and "club", the sheet shows Remove
                // Running, Walking, Volunteering, Remove club and then Custom, because default
                // labels are matched without regard to case.
                var tagsToShow = new List<string>();
                foreach (var tag in defaultTags)
                {
                    // If the tag already exists, then show the "Remove" option
                    if (selected.Tags.Any(x => x.Label.Equals(tag, System.StringComparison.OrdinalIgnoreCase)))
                    {
                        tagsToShow.Add($"Remove {tag}");
                    }
                    // Otherwise show the "Add" option
                    else
                    {
                        tagsToShow.Add(tag);
                    }
                }
                // For any other existing tags, show the "Remove" option
                foreach (var tag in selected.Tags)
                {
                    if (!defaultTags.Any(x => x.Equals(tag.Label, StringComparison.OrdinalIgnoreCase)))
                    {
                        tagsToShow.Add($"Remove {tag.Label}");
                    }
                }
                // Add the "Custom" option
                tagsToShow.Add("Custom");
                var tagChoice = await _dialogProvider.ShowAlert("Tags", tagsToShow);
                // A null choice does nothing; otherwise the choice must contain one of the shown
                // options as a substring.
                if (tagChoice != null && tagsToShow.Any(tagChoice.Contains))
                {
                    if (tagChoice == "Custom")
                    {
                        var tagToAdd = await _dialogProvider.ShowPrompt(
                            "Custom Tag",
                            "Enter a tag (18 characters max)",
                            "Cancel",
                            "Ok",
                            placeholder: null,
                            maxLength: 18,
                            keyboard: Valsano.Common.Keyboard.Text,
                            initialValue: string.Empty);

                        // Don't do anything if cancelled/nothing entered
                        if (!string.IsNullOrWhiteSpace(tagToAdd))
                        {
                            selected.Tags = new List<PlannerTag>(selected.Tags)
                            {
                                new()
                                {
                                    // Custom labels are stored trimmed and in lower case. Nothing
                                    // is checked against existing labels, so entering a label that
                                    // is already present adds a second copy.
                                    Label = tagToAdd.Trim().ToLower(),
                                    BackgroundColour = Colors.DodgerBlue.ToHex()
                                }
                            };
                        }
                    }
                    else if (tagChoice.Contains("Remove"))
                    {
                        // Remove the tag (making sure to exclude the "Remove" part of the string)
                        var tagToRemove = tagChoice.Replace("Remove ", string.Empty);
                        // Example: "Remove club" becomes "club", and every tag with that label is
                        // dropped without regard to case.
                        selected.Tags = selected.Tags.Where(x => !x.Label.Equals(tagToRemove, StringComparison.OrdinalIgnoreCase)).ToList();
                    }
                    else
                    {
                        // Add the tag
                        selected.Tags = new List<PlannerTag>(selected.Tags)
                        {
                            new()
                            {
                                // Default tags are stored in lower case, for example "walking".
                                // Later matching ignores case, so the sheet then offers Remove
                                // Walking.
                                Label = tagChoice.ToLower(),
                                BackgroundColour = Colors.DodgerBlue.ToHex()
                            }
                        };
                    }
                    // Reached for every accepted choice, including a Custom prompt that returned
                    // blank, which still marks the planner dirty.
                    _eventPlannerManager.ChangeItem(selected);
                    _isDirty = true;
                }
            }
            else if (chosenOption == "Change")
            {
                // ChooseEvent only navigates; the item is filled later in OnActivateAsync.
                await ChooseEvent(selected.EventDate);
            }
            else if (chosenOption == "Notes")
            {
                // Allow the user to edit the notes for the selected date
                var updatedNotes = await _dialogProvider.ShowPrompt("Notes", "Enter notes for " + selected.FormattedDate + " at " + selected.EventShortName, "Cancel", "Ok", placeholder: null, maxLength: 500, keyboard: Valsano.Common.Keyboard.Default, initialValue: selected.Notes);
                // Only a null result leaves the notes untouched; an empty string clears them.
                if (updatedNotes != null)
                {
                    selected.Notes = updatedNotes;
                    _eventPlannerManager.ChangeItem(selected);
                    _isDirty = true;
                }
            }
            else if (chosenOption == "Remove")
            {
                var selectedIndex = Items.IndexOf(selected);
                // Reset clears the item in place, and ReplaceItem reinserts the same instance so
                // the collection raises change events and the manager records the change.
                selected.Reset();
                ReplaceItem(selectedIndex, selected);
            }
        }
        else
        {
            // Show alert asking the user what option they want for this date
            var options = new[] { "Choose Event", "Not Attending" };
            var optionChosen = await _dialogProvider.ShowAlert(selected.FormattedDate, options);
            if (optionChosen == "Choose Event")
            {
                await ChooseEvent(selected.EventDate);;
            }
            else if (optionChosen == "Not Attending")
            {
                var selectedIndex = Items.IndexOf(selected);
                // Event number 0, no notes and an empty tag list record the date as not attending.
                var notAttendingItem = _eventPlannerManager.CreateItem(0, selected.EventDate, null, PlannerItemStatus.NotAttending, new List<PlannerTag>());
                ReplaceItem(selectedIndex, notAttendingItem);
            }
        }
    }

    public Task ShowRunNumberWarning()
    {
        return _dialogProvider.ShowAlert("Event Number", "This event number might change if an earlier special event does not take place", "OK");
    }

    public Task NavigateToNotes()
    {
        return _navigator.NavigateToNotes();
    }

    private async Task Load()
    {
        // After the manager loads (called with true), the list is rebuilt and the loading state is
        // cleared.
        await _eventPlannerManager.Load(true);
        RefreshItems();
        IsLoading = false;
    }

    private void RefreshItems()
    {
        // Storing the flags here lets OnActivateAsync tell when the options screen has changed
        // them.
        _includeSundays = _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSundays;
        _includeSpecialEvents = _valsanoSettingsManager.Settings.EventPlannerSettings.IncludeSpecialEvents;
        // Saturdays are always kept, while Sundays and special-event dates are kept only when
        // their setting is on. Example: a Sunday special event shows if either flag is set. Order
        // follows the manager's enumeration.
        Items = new ObservableCollection<EventPlannerItem>(_eventPlannerManager.Items
            .Where(x => x.Key.Date.DayOfWeek == DayOfWeek.Saturday ||
                (_includeSundays && x.Key.Date.DayOfWeek == DayOfWeek.Sunday) ||
                (_includeSpecialEvents && x.Value.IsSpecialEvent))
            .Select(x => x.Value));
    }

    /// <summary>
    /// Both choices store the date before navigating, so the return in OnActivateAsync knows which
    /// item to fill. A choice other than Map or List leaves the previous date unchanged.
    /// </summary>
    private async Task ChooseEvent(EventDate itemDate)
    {
        var options = new[] { "Map", "List" };
        var optionChosen = await _dialogProvider.ShowAlert("Pick from", options);
        if (optionChosen == "Map")
        {
            // Show the map for event selection
            _lastSelectedDate = itemDate;
            var mapArgs = new MapNavigationArgs
            {
                AllowSet = true
            };
            await _navigator.NavigateToMap(_valsanoSessionManager.SignedInValsanoner, mapArgs);

        }
        else if (optionChosen == "List")
        {
            _lastSelectedDate = itemDate;
            await _navigator.NavigateToSearchValsanos(new SearchValsanosNavigationArgs
            {
                AllowSet = true,
                EventTypeFilter = _lastSelectedDate.Date.DayOfWeek == DayOfWeek.Sunday ? EventType.JuniorValsano : EventType.Valsano,
                EventDate = _lastSelectedDate.Date.Date,
                CountriesFilter = _lastSelectedDate.HasSpecialEvents ? new List<int>(_lastSelectedDate.SpecialEvents) : new List<int>()
            });
        }
    }

    private void ReplaceItem(int index, EventPlannerItem newItem)
    {
        // Removing and then inserting at the same index swaps the row in place. IndexOf returns -1
        // for a missing item, and RemoveAt then throws.
        Items.RemoveAt(index);
        Items.Insert(index, newItem);
        _eventPlannerManager.ChangeItem(newItem);
        _isDirty = true;
    }
}
