/*
 * Drives a bottom sheet of challenge options: a list of location tags, plus volunteering and
 * privacy flags with their visibility switches. ChooseCountry adds a tag through a
 * country-then-region dialog, and TagTappedCommand removes the tapped tag. Dismissing the sheet or
 * calling Close raises completion, and Close also closes the sheet.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;

namespace Valsano.ViewModels;

public class CustomChallengeOptionsViewModel : BottomSheetViewModel
{
    private const string AllRegions = "All Regions";

    private bool _showCountryFilter;
    private ObservableCollection<LocationTag> _tags;
    private bool _limitToVolunteering;
    private bool _showLimitToVolunteering;
    private bool _isPublic;
    private bool _showIsPublic;
    private bool _canChangePrivacyType;
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private readonly IDialogProvider _dialogProvider;

    public bool ShowCountryFilter
    {
        get => _showCountryFilter;
        set
        {
            _showCountryFilter = value;
            NotifyOfPropertyChange(() => ShowCountryFilter);
        }
    }

    public ObservableCollection<LocationTag> Tags
    {
        get => _tags;
        set
        {
            _tags = value;
            NotifyOfPropertyChange(() => Tags);
        }
    }

    public bool LimitToVolunteering
    {
        get => _limitToVolunteering;
        set
        {
            _limitToVolunteering = value;
            NotifyOfPropertyChange(() => LimitToVolunteering);
        }
    }

    public bool ShowLimitToVolunteering
    {
        get => _showLimitToVolunteering;
        set
        {
            _showLimitToVolunteering = value;
            NotifyOfPropertyChange(() => ShowLimitToVolunteering);
        }
    }

    public bool IsPublic
    {
        get => _isPublic;
        set
        {
            _isPublic = value;
            NotifyOfPropertyChange(() => IsPublic);
        }
    }
        
    public bool ShowIsPublic
    {
        get => _showIsPublic;
        set
        {
            _showIsPublic = value;
            NotifyOfPropertyChange(() => ShowIsPublic);
        }
    }


    public bool CanChangePrivacyType
    {
        get => _canChangePrivacyType;
        set
        {
            _canChangePrivacyType = value;
            NotifyOfPropertyChange(() => CanChangePrivacyType);
        }
    }

    public ICommand TagTappedCommand { get; set; }

    public ICommand DismissedCommand { get; set; }

    public CustomChallengeOptionsViewModel(IValsanoLocationManager valsanoLocationManager, IDialogProvider dialogProvider)
    {
        _valsanoLocationManager = valsanoLocationManager;
        _dialogProvider = dialogProvider;
        // Tapping a tag removes it. Dismissing raises completion without setting IsOpen.
        TagTappedCommand = new Command(RemoveTag);
        DismissedCommand = new Command(RaiseCompleted);

        Tags = new ObservableCollection<LocationTag>();
    }

    /// <summary>
    /// Countries already tagged as a whole are left out, matched on Id, while countries with only
    /// region tags still appear. Sub-regions already tagged are left out, matched on label. A null
    /// or unlisted answer at either step adds nothing.
    /// </summary>
    public async Task ChooseCountry()
    {
        var countries = _valsanoLocationManager.Countries
            .Where(x => !Tags.Any(y => y.Id == x.Id.ToString()))
            .Select(x => x.Name);

        var countryName = await _dialogProvider.ShowAlert("Select a country", countries);

        if (countryName != null && countries.Contains(countryName))
        {
            var country = _valsanoLocationManager.Countries.First(x => x.Name == countryName);

            var regions = country.SubRegions
                .Where(x => !Tags.Any(y => y.Label == x.Name))
                .Select(x => x.Name)
                .ToList();

            regions.Insert(0, AllRegions);

            var regionName = await _dialogProvider.ShowAlert("Select a region", regions);

            if (regionName != null && regions.Contains(regionName))
            {
                // True when a specific sub-region, not All Regions, was picked.
                bool isAllRegions = regionName != AllRegions;

                // Choosing the whole country drops that country's existing sub-region tags, since
                // the country tag covers them. The collection is rebuilt, so the Tags setter sends
                // its notification.
                if (!isAllRegions)
                    Tags = new ObservableCollection<LocationTag>(Tags.Where(x => !country.SubRegions.Any(y => y.Name == x.Label)));

                var regionLabel = isAllRegions ? regionName : countryName;
                // The tag Id is the country Id alone, or the country Id and the sub-region Id
                // joined by a dash, such as "5-2".
                var id = $"{country.Id}{(isAllRegions ? $"-{country.SubRegions.First(x => x.Name == regionName).Id}" : string.Empty)}";
                Tags.Add(new LocationTag {Id = id, Label = regionLabel});
            }
        }
    }

    /// <summary>
    /// Completion is raised before the sheet closes.
    /// </summary>
    public void Close()
    {
        RaiseCompleted();
        IsOpen = false;
    }

    /// <summary>
    /// Removes the tapped tag from Tags, and the collection raises its own change notice.
    /// </summary>
    private void RemoveTag(object tag)
    {
        var locationTag = tag as LocationTag;
        Tags.Remove(locationTag);
    }
}
