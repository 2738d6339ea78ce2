/*
 * Drives a bottom sheet that builds or edits one custom challenge condition, made of a type picked
 * from ChallengeItemTypes, a value and a label. Initialise must run first, because it fills the
 * type list and sets the Item that CreateItem writes into. SelectedTypeChanged resets the help
 * text, the visibility flags and the entries for the chosen type. Free-text types take a typed
 * Value that the Value setter mirrors into Label, while region and volunteer-role types fill
 * Value, Label and ValueDisplay from dialogs. AddItem and AddItemAndCreateNew both run CreateItem,
 * which checks type, format, lengths and label before copying into Item and raising completion.
 */
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Models;

namespace Valsano.ViewModels;

public class CustomChallengeItemViewModel : BottomSheetViewModel
{
    /// <summary>
    /// Placeholder texts shown in ValueDisplay for the three selection-based types until a choice
    /// is made.
    /// </summary>
    private const string SelectRegion = "Select a country or region";
    private const string SelectEvent = "Select event";
    private const string SelectVolunteerRole = "Select volunteer role";

    private List<CustomChallengeItemVariation> _challengeItemTypes;
    private CustomChallengeItemVariation _selectedChallengeType;
    private string _valueHelpText;
    private string _value;
    private string _valueDisplay;
    private string _label;
    private bool _showValueEntry;
    private bool _showSelectionButton;
    /// <summary>
    /// Help text per item type. SelectedTypeChanged indexes this directly, so each type offered by
    /// Initialise needs an entry here or the lookup throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<ChallengeItemType,string> _helpTextMap;
    /// <summary>
    /// Types whose value comes from a dialog rather than typing. For these the entry field is
    /// hidden, the selection button is shown, and SetLabel does not copy Value into Label.
    /// </summary>
    private readonly List<ChallengeItemType> _selectionBasedTypes;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoLocationManager _valsanoLocationManager;

    public List<CustomChallengeItemVariation> ChallengeItemTypes
    {
        get => _challengeItemTypes;
        set
        {
            _challengeItemTypes = value;
            NotifyOfPropertyChange(() => ChallengeItemTypes);
        }
    }

    public CustomChallengeItemVariation SelectedChallengeType
    {
        get => _selectedChallengeType;
        set
        {
            _selectedChallengeType = value;
            NotifyOfPropertyChange(() => SelectedChallengeType);
        }
    }

    public string ValueHelpText
    {
        get => _valueHelpText;
        set
        {
            _valueHelpText = value;
            NotifyOfPropertyChange(() => ValueHelpText);
        }
    }

    /// <summary>
    /// Setting Value also runs SetLabel, so for free-text types the label follows the typed value
    /// unless Label is set afterwards.
    /// </summary>
    public string Value
    {
        get => _value;
        set
        {
            _value = value;
            NotifyOfPropertyChange(() => Value);
            SetLabel(value);
        }
    }

    public string ValueDisplay
    {
        get => _valueDisplay;
        set
        {
            _valueDisplay = value;
            NotifyOfPropertyChange(() => ValueDisplay);
        }
    }

    public string Label
    {
        get => _label;
        set
        {
            _label = value;
            NotifyOfPropertyChange(() => Label);
        }
    }

    public bool ShowValueEntry
    {
        get => _showValueEntry;
        set
        {
            _showValueEntry = value;
            NotifyOfPropertyChange(() => ShowValueEntry);
        }
    }

    public bool ShowSelectionButton
    {
        get => _showSelectionButton;
        set
        {
            _showSelectionButton = value;
            NotifyOfPropertyChange(() => ShowSelectionButton);
        }
    }

    /// <summary>
    /// The item being edited, set by Initialise or replaced after AddItemAndCreateNew, and written
    /// by CreateItem only after every check passes.
    /// </summary>
    public CustomChallengeItem? Item { get; set; }

    public CustomChallengeItemViewModel(IDialogProvider dialogProvider, IValsanoLocationManager valsanoLocationManager)
    {
        _helpTextMap = new Dictionary<ChallengeItemType, string>
        {
            {ChallengeItemType.AnyEvent, "Matches any event" },
            {ChallengeItemType.DateEquals, "Enter a date in format DD/MM"},
            {ChallengeItemType.EventNumberEquals, "Enter an event number"},
            {ChallengeItemType.InRegion, "Choose a country or region"},
            {ChallengeItemType.NameContains, "Enter a value the event name should contain (casing is ignored)"},
            {ChallengeItemType.NameEndsWith, "Enter a value the event name should end with (casing is ignored)"},
            {ChallengeItemType.NameEquals, "Choose a specific event"},
            {ChallengeItemType.NameIsIn, "Enter a value that the event name should be contained within (casing is ignored)"},
            {ChallengeItemType.NameStartsWith, "Enter a value the event name should start with (casing is ignored)"},
            {ChallengeItemType.TimeEquals, "Enter a time in format MM:SS (use * to match any number e.g **:36)"},
            {ChallengeItemType.TimeFasterThan, "Enter a time in format MM:SS"},
            {ChallengeItemType.NumberOfLaps, "Enter a number of laps or OutAndBack"},
            {ChallengeItemType.VolunteerRole, "Choose a volunteer role" },
            {ChallengeItemType.PositionEquals, "Enter a position" },
            {ChallengeItemType.PositionAbove, "Enter a position" }
        };

        _selectionBasedTypes = new List<ChallengeItemType>
        {
            ChallengeItemType.InRegion,
            ChallengeItemType.NameEquals,
            ChallengeItemType.VolunteerRole
        };

        _dialogProvider = dialogProvider;
        _valsanoLocationManager = valsanoLocationManager;
    }

    /// <summary>
    /// Resets the form for the newly chosen type and does nothing when no type is selected. For
    /// AnyEvent both the entry and the button are hidden and Value and Label become "Any Event", so
    /// no input is needed. For other types the entries are cleared, and the selection types get
    /// their placeholder in ValueDisplay.
    /// </summary>
    public void SelectedTypeChanged()
    {
        if (SelectedChallengeType == null)
            return;

        ValueHelpText = _helpTextMap[SelectedChallengeType.Type];
        ShowValueEntry = !_selectionBasedTypes.Contains(SelectedChallengeType.Type) && SelectedChallengeType.Type != ChallengeItemType.AnyEvent;
        ShowSelectionButton = _selectionBasedTypes.Contains(SelectedChallengeType.Type);

        // Value is set before Label because its setter may copy into Label, and the next line then
        // fixes Label's final value either way.
        Value = SelectedChallengeType.Type == ChallengeItemType.AnyEvent ? "Any Event" : string.Empty;
        Label = SelectedChallengeType.Type == ChallengeItemType.AnyEvent ? "Any Event" : string.Empty;
        ValueDisplay = SelectedChallengeType.Type == ChallengeItemType.InRegion
                ? SelectRegion
        : SelectedChallengeType.Type == ChallengeItemType.NameEquals
                ? SelectEvent
        : SelectedChallengeType.Type == ChallengeItemType.VolunteerRole
                ? SelectVolunteerRole
        : string.Empty;
    }

    /// <summary>
    /// The sheet closes only when CreateItem returns true. On a failed check the alert has already
    /// been shown and the entries stay for correction.
    /// </summary>
    public async void AddItem()
    {
        if(await CreateItem())
            Close();
    }

    /// <summary>
    /// After a successful save the same type stays selected and SelectedTypeChanged clears the
    /// entries. A fresh Item then replaces the saved one, so the next save does not write into it.
    /// </summary>
    public async void AddItemAndCreateNew()
    {
        if (await CreateItem())
        {
            SelectedTypeChanged();
            Item = new CustomChallengeItem();
        }
    }

    /// <summary>
    /// Only free-text types mirror Value into Label, and nothing changes when no type is selected.
    /// </summary>
    private void SetLabel(string value)
    {
        if(SelectedChallengeType != null &&
            !_selectionBasedTypes.Contains(SelectedChallengeType.Type))
            Label = value;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure with an alert: a type is chosen, the value
    /// passes ValidateValue, the value is at most 50 characters, the label is not blank, and the
    /// label is at most 50 characters. ValidateValue rejects null or blank input, which is why
    /// Value can be dereferenced after it. On success the label, value and type are copied into
    /// Item, which Initialise must have set, and completion is raised.
    /// </summary>
    private async Task<bool> CreateItem()
    {
        if (SelectedChallengeType == null)
        {
            await _dialogProvider.ShowAlert("Alert", "Please select an item type", "Ok");
            return false;
        }

        if (!ValidateValue(Value!))
        {
            await _dialogProvider.ShowAlert("Alert", "Entered value was not in the expected format", "Ok");
            return false;
        }

        // A value of exactly 50 characters passes and one of 51 fails; the label check below uses
        // the same limit.
        if (Value!.Length > 50)
        {
            await _dialogProvider.ShowAlert("Alert", "Entered value must be less than 50 characters", "Ok");
            return false;
        }

        if (string.IsNullOrWhiteSpace(Label))
        {
            await _dialogProvider.ShowAlert("Alert", "Please enter a label", "Ok");
            return false;
        }

        if (Label!.Length > 50)
        {
            await _dialogProvider.ShowAlert("Alert", "Entered label must be less then 50 characters", "Ok");
            return false;
        }

        Item!.Title = Label!;
        Item.Value = Value!;
        Item.Type = SelectedChallengeType.Type;

        RaiseCompleted();
        return true;
    }

    /// <summary>
    /// Routes the selection button. Region and volunteer role open their pickers, while any other
    /// type, such as NameEquals, clears Value, raises completion and closes the sheet without
    /// creating an item.
    /// </summary>
    public async Task ShowSelection()
    {
        if (SelectedChallengeType.Type == ChallengeItemType.InRegion)
        {
            await ShowRegionSelection();
        }
        else if (SelectedChallengeType.Type == ChallengeItemType.VolunteerRole)
        {
            await ShowVolunteerRoleSelection();
        }
        else
        {
            Value = string.Empty;
            RaiseCompleted();
            Close();
        }
    }

    /// <summary>
    /// A two-step picker: first a country, then All Regions or one of its sub-regions. A null
    /// answer, or one not in the offered list, at either step leaves everything unchanged.
    /// countries is a lazy query, so Contains enumerates the manager's Countries again.
    /// </summary>
    private async Task ShowRegionSelection()
    {
        var countries = _valsanoLocationManager.Countries
            .Select(x => x.Name);

        var countryName = await _dialogProvider.ShowAlert("Select a country", countries);

        if (countryName != null && countries.Contains(countryName))
        {
            var country = _valsanoLocationManager.Countries.First(x => x.Name == countryName);

            var regions = country.SubRegions
                .Select(x => x.Name)
                .ToList();

            // All Regions is placed first so the country as a whole can be chosen.
            regions.Insert(0, "All Regions");

            var regionName = await _dialogProvider.ShowAlert("Select a region", regions);

            if (regionName != null && regions.Contains(regionName))
            {
                // True when a specific sub-region, not the All Regions entry, was picked.
                bool isAllRegions = regionName != "All Regions";

                Label = isAllRegions ? regionName! : countryName!;

                // Value holds the country Id alone, or the country Id and the sub-region Id joined
                // by a dash. For example, country Id 3 with sub-region Id 12 gives "3-12", and All
                // Regions gives "3". Setting Value does not touch Label here, because InRegion is
                // selection-based.
                Value = $"{country.Id}{(isAllRegions ? $"-{country.SubRegions.First(x => x.Name == regionName).Id}" : string.Empty)}";
                ValueDisplay = isAllRegions ? regionName! : countryName!;
            }
        }
    }

    /// <summary>
    /// Shows the role names sorted alphabetically and stores the chosen role's numeric key as
    /// Value, so Marshal gives "7", with the name used as Label and ValueDisplay. The keys are not
    /// contiguous, so Value must come from this table and not from the position in the list.
    /// </summary>
    private async Task ShowVolunteerRoleSelection()
    {
        var roles = new Dictionary<int, string>
        {
            {1, "Run Director"},
            {2, "Timekeeper"},
            {3, "Token Sorting"},
            {4, "Results Processor"},
            {5, "Photographer"},
            {6, "Communications Person"},
            {7, "Marshal"},
            {8, "Pre-event Setup"},
            {9, "Equipment Storage and Delivery"},
            {10, "Other"},
            {11, "Barcode Scanning"},
            {12, "Post-event Close Down"},
            {13, "Finish Tokens"},
            {14, "Number Checker"},
            {15, "First Timers Welcome"},
            {16, "Funnel Manager"},
            {17, "Lead Bike"},
            {18, "Finish Token Support"},
            {19, "Tail Walker"},
            {20, "Volunteer Co-ordinator"},
            {23, "Report Writer"},
            {28, "Pacer (5k only)"},
            {29, "Backup Timer"},
            {30, "VI Guide"},
            {31, "Warm Up Leader (junior events only)"},
            {33, "Car Park Marshal"},
            {34, "Event Day Course Check"},
            {35, "parkwalker"},
            {38, "Event Director"},
        };

        var roleName = await _dialogProvider.ShowAlert("Select a volunteer role", roles.Values.OrderBy(x => x));

        if (roleName != null && roles.ContainsValue(roleName))
        {
            // Names are unique in the table, so First finds the single matching entry.
            var role = roles.First(x => x.Value == roleName);

            Label = role.Value;
            Value = role.Key.ToString();
            ValueDisplay = role.Value;
        }
    }

    /// <summary>
    /// Fills the type list for the challenge kind: Custom gets all fifteen types and any other kind
    /// gets six name, region and lap types. It then stores item. A non-blank Title marks an
    /// existing item to edit; its type must be in the list just built or First throws, and its
    /// fields are loaded into the form.
    /// </summary>
    public void Initialise(CustomChallengeItem item, CustomChallengeType type)
    {
        if (type == CustomChallengeType.Custom)
        {
            ChallengeItemTypes = new List<CustomChallengeItemVariation>
            {
                new () {Type = ChallengeItemType.AnyEvent, Title = "Any event" },
                new () {Type = ChallengeItemType.DateEquals, Title = "Date equals"},
                new () {Type = ChallengeItemType.EventNumberEquals, Title = "Event number equals"},
                new () {Type = ChallengeItemType.InRegion, Title = "In country or region"},
                new () {Type = ChallengeItemType.NameContains, Title = "Event name contains"},
                new () {Type = ChallengeItemType.NameEndsWith, Title = "Event name ends with"},
                new () {Type = ChallengeItemType.NameEquals, Title = "Event name equals"},
                new () {Type = ChallengeItemType.NameIsIn, Title = "Event name is in"},
                new () {Type = ChallengeItemType.NameStartsWith, Title = "Event name starts with"},
                new () {Type = ChallengeItemType.TimeEquals, Title = "Time equals"},
                new () {Type = ChallengeItemType.TimeFasterThan, Title = "Time faster than"},
                new () {Type = ChallengeItemType.NumberOfLaps, Title = "Number of laps"},
                new () {Type = ChallengeItemType.VolunteerRole, Title = "Volunteer Role"},
                new () {Type = ChallengeItemType.PositionEquals, Title = "Finish position equals" },
                new () {Type = ChallengeItemType.PositionAbove, Title = "Finish position above" }
            };
        }
        else
        {
            ChallengeItemTypes = new List<CustomChallengeItemVariation>
            {
                new () {Type = ChallengeItemType.InRegion, Title = "In country or region"},
                new () {Type = ChallengeItemType.NameContains, Title = "Event name contains"},
                new () {Type = ChallengeItemType.NameEndsWith, Title = "Event name ends with"},
                new () {Type = ChallengeItemType.NameIsIn, Title = "Event name is in"},
                new () {Type = ChallengeItemType.NameStartsWith, Title = "Event name starts with"},
                new () {Type = ChallengeItemType.NumberOfLaps, Title = "Number of laps"}
            };
        }

        Item = item;

        if (!string.IsNullOrWhiteSpace(Item.Title))
        {
            SelectedChallengeType = ChallengeItemTypes.First(x => x.Type == Item.Type);
            // Value is set before Label because the Value setter can overwrite Label, and the next
            // line restores the stored title.
            Value = Item.Value;
            Label = Item.Title;
            ValueDisplay = Label;
        }
    }

    public void Close()
    {
        IsOpen = false;   
    }


    /// <summary>
    /// Checks the format of a non-blank value for the selected type. Types with no branch here,
    /// such as the name, region, role and AnyEvent types, accept any non-blank text.
    /// </summary>
    private bool ValidateValue(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
            return false;

        if (SelectedChallengeType.Type == ChallengeItemType.EventNumberEquals ||
            SelectedChallengeType.Type == ChallengeItemType.PositionEquals ||
            SelectedChallengeType.Type == ChallengeItemType.PositionAbove)
        {
            // Accepts whole numbers that int.TryParse takes, such as "12". Text such as "12a", or
            // numbers beyond the int range, fail.
            return int.TryParse(input, out _);
        }
        if (SelectedChallengeType.Type == ChallengeItemType.DateEquals)
        {
            // A fixed leap year is appended so that only the day and month are checked, which
            // makes 29/02 valid. 31/04 fails because April has 30 days.
            var text = input + "/2020";
            return DateTime.TryParseExact(text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
        }
        if (SelectedChallengeType.Type == ChallengeItemType.TimeEquals)
        {
            // Expects two minute characters, a colon, then a tens digit from 0 to 5 and a units
            // digit, where any position may be *. "**:36" and "21:*5" match, but "21:65" and
            // "1:30" do not.
            return Regex.IsMatch(input, "^[0-9*]{2}:[0-5*][0-9*]$");
        }
        if (SelectedChallengeType.Type == ChallengeItemType.TimeFasterThan)
        {
            // Needs two digits on each side of the colon, and the parsed time must not be
            // TimeSpan.Zero.
            return Regex.IsMatch(input, "^[0-9]{2}:[0-9]{2}$") && TimeParser.ParseTimeString(input) != TimeSpan.Zero;
        }
        if (SelectedChallengeType.Type == ChallengeItemType.NumberOfLaps)
        {
            // Accepts digits only, such as "3", or exactly OutAndBack with that casing.
            return Regex.IsMatch(input, "^(?:[0-9]+)$|^(?:OutAndBack)$");
        }

        return true;
    }
}
