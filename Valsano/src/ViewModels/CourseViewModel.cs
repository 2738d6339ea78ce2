/*
 * Shows the details page for one event location, using Caliburn.Micro screen activation and
 * property-change notifications to drive the view. Location must be assigned before activation,
 * because OnActivateAsync reads it without a null check. Activation fills in tags, the user's
 * recent visits, planned visits, cancellations and the favourite icon, and sets IsLoading while no
 * data has been shown. LoadCourseInfo (the RefreshCommand) then fetches event data and reviews,
 * keeping event data in a cache per location and language for one day. ToggleTranslations only
 * switches the language and sets IsLoading; the new language takes effect on the next
 * LoadCourseInfo call.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Models;
using Valsano.Themes;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Input;

namespace Valsano.ViewModels;

[SuppressMessage(
    "Major Code Smell",
    "S1192:String literals should not be duplicated",
    Justification = "String duplication excluded from analysis.")]
public class CourseViewModel : Screen
{
    private bool _isPrivate;
    private bool _hasCancellations;
    private string _cancellationText;
    private bool _hasVisited;
    private string _visitedText;
    private bool _isPlanned;
    private string _plannedText;
    private bool _showNotStartedWarning;
    private BannerViewVariant _cancellationBannerVariant;
    private string _summary;
    private string _description;
    private string _startTimeText;
    private string _averageAttendance;
    private string _records;
    private string _cafe;
    private string _facilities;
    private string _eventNumberText;
    private string _directions;
    private string _mapUrl;
    /// <summary>
    /// Up to three of the signed-in user's finishes and volunteer entries at this location, newest
    /// first; filled only during activation.
    /// </summary>
    private List<Common.Event> _results;
    private List<Review> _reviews;
    private ReviewImage _selectedReviewImage;
    private bool _isLoading;
    private bool _noData;
    private bool _anyReviews;
    private bool _loadMoreVisible;
    private string _favouriteIcon;
    private bool _showEventNumberHelp;
    private ObservableCollection<Tag> _tags;
    private bool _showTranslationOption;
    private string _translationText;
    /// <summary>
    /// Null means the page's default language; otherwise a two-letter UI language code that feeds
    /// both the cache key and the locale sent to the API.
    /// </summary>
    private string? _translationLanguage;

    private readonly IToastProvider _toastProvider;
    private readonly INavigator _navigationService;
    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IValsanoApi _valsanoApi;
    private readonly IValsanoSessionManager _valsanoSessionManager;
    private readonly IDialogProvider _dialogProvider;
    private readonly IValsanoFavouritesManager _favouritesManager;
    private readonly ICacheManager _cacheManager;
    private readonly IEventPlannerManager _eventPlannerManager;

    public bool IsPrivate
    {
        get
        {
            return _isPrivate;
        }
        set
        {
            _isPrivate = value;
            NotifyOfPropertyChange(() => IsPrivate);
        }
    }

    public bool HasCancellations
    {
        get
        {
            return _hasCancellations;
        }
        set
        {
            _hasCancellations = value;
            NotifyOfPropertyChange(() => HasCancellations);
        }
    }

    public string CancellationText
    {
        get
        {
            return _cancellationText;
        }
        set
        {
            _cancellationText = value;
            NotifyOfPropertyChange(() => CancellationText);
        }
    }

    public bool HasVisited
    {
        get
        {
            return _hasVisited;
        }
        set
        {
            _hasVisited = value;
            NotifyOfPropertyChange(() => HasVisited);
        }
    }

    public string VisitedText
    {
        get
        {
            return _visitedText;
        }
        set
        {
            _visitedText = value;
            NotifyOfPropertyChange(() => VisitedText);
        }
    }

    public bool IsPlanned
    {
        get
        {
            return _isPlanned;
        }
        set
        {
            _isPlanned = value;
            NotifyOfPropertyChange(() => IsPlanned);
        }
    }

    public string PlannedText
    {
        get
        {
            return _plannedText;
        }
        set
        {
            _plannedText = value;
            NotifyOfPropertyChange(() => PlannedText);
        }
    }

    public bool ShowNotStartedWarning
    {
        get
        {
            return _showNotStartedWarning;
        }
        set
        {
            _showNotStartedWarning = value;
            NotifyOfPropertyChange(() => ShowNotStartedWarning);
        }
    }

    public BannerViewVariant CancellationBannerVariant
    {
        get
        {
            return _cancellationBannerVariant;
        }
        set
        {
            _cancellationBannerVariant = value;
            NotifyOfPropertyChange(() => CancellationBannerVariant);
        }
    }

    public string Summary
    {
        get
        {
            return _summary;
        }
        set
        {
            _summary = value;
            NotifyOfPropertyChange(() => Summary);
        }
    }

    public string Description
    {
        get
        {
            return _description;
        }
        set
        {
            _description = value;
            NotifyOfPropertyChange(() => Description);
        }
    }

    public string StartTimeText
    {
        get
        {
            return _startTimeText;
        }
        set
        {
            _startTimeText = value;
            NotifyOfPropertyChange(() => StartTimeText);
        }
    }

    public string AverageAttendance
    {
        get
        {
            return _averageAttendance;
        }
        set
        {
            _averageAttendance = value;
            NotifyOfPropertyChange(() => AverageAttendance);
        }
    }

    public string Records
    {
        get
        {
            return _records;
        }
        set
        {
            _records = value;
            NotifyOfPropertyChange(() => Records);
        }
    }

    public string Cafe
    {
        get
        {
            return _cafe;
        }
        set
        {
            _cafe = value;
            NotifyOfPropertyChange(() => Cafe);
        }
    }

    public string Facilities
    {
        get
        {
            return _facilities;
        }
        set
        {
            _facilities = value;
            NotifyOfPropertyChange(() => Facilities);
        }
    }

    public string EventNumberText
    {
        get
        {
            return _eventNumberText;
        }
        set
        {
            _eventNumberText = value;
            NotifyOfPropertyChange(() => EventNumberText);
        }
    }

    public string Directions
    {
        get
        {
            return _directions;
        }
        set
        {
            _directions = value;
            NotifyOfPropertyChange(() => Directions);
        }
    }

    public string MapUrl
    {
        get
        {
            return _mapUrl;
        }
        set
        {
            _mapUrl = value;
            NotifyOfPropertyChange(() => MapUrl);
        }
    }

    public List<Common.Event> Results
    {
        get
        {
            return _results;
        }
        set
        {
            _results = value;
            NotifyOfPropertyChange(() => Results);
        }
    }

    public List<Review> Reviews
    {
        get
        {
            return _reviews;
        }
        set
        {
            _reviews = value;
            NotifyOfPropertyChange(() => Reviews);
        }
    }

    public ReviewImage SelectedReviewImage
    {
        get
        {
            return _selectedReviewImage;
        }
        set
        {
            _selectedReviewImage = value;
            NotifyOfPropertyChange(() => SelectedReviewImage);
        }
    }

    /// <summary>
    /// Set true on activation when nothing is loaded yet and by ToggleTranslations; cleared at the
    /// end of LoadCourseInfo, on a missing Location, and by MapLoaded.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            return _isLoading;
        }
        set
        {
            _isLoading = value;
            NotifyOfPropertyChange(() => IsLoading);
        }
    }

    /// <summary>
    /// True when there is no Location, or when the event fetch fails and there is no cached copy to
    /// fall back on.
    /// </summary>
    public bool NoData
    {
        get
        {
            return _noData;
        }
        set
        {
            _noData = value;
            NotifyOfPropertyChange(() => NoData);
        }
    }

    public bool AnyReviews
    {
        get
        {
            return _anyReviews;
        }
        set
        {
            _anyReviews = value;
            NotifyOfPropertyChange(() => AnyReviews);
        }
    }

    /// <summary>
    /// Follows the paging flag of the last successful reviews response; it is reset to false at the
    /// start of each load.
    /// </summary>
    public bool LoadMoreVisible
    {
        get
        {
            return _loadMoreVisible;
        }
        set
        {
            _loadMoreVisible = value;
            NotifyOfPropertyChange(() => LoadMoreVisible);
        }
    }

    /// <summary>
    /// Holds one of two icon names, "favourite_filled" or "favourite", chosen by SetFavouriteIcon.
    /// </summary>
    public string FavouriteIcon
    {
        get
        {
            return _favouriteIcon;
        }
        set
        {
            _favouriteIcon = value;
            NotifyOfPropertyChange(() => FavouriteIcon);
        }
    }

    /// <summary>
    /// True when the location's stats report that run numbers are not available.
    /// </summary>
    public bool ShowEventNumberHelp
    {
        get
        {
            return _showEventNumberHelp;
        }
        set
        {
            _showEventNumberHelp = value;
            NotifyOfPropertyChange(() => ShowEventNumberHelp);
        }
    }

    public ObservableCollection<Tag> Tags
    {
        get
        {
            return _tags;
        }
        set
        {
            _tags = value;
            NotifyOfPropertyChange(() => Tags);
        }
    }

    public bool ShowTranslationOption
    {
        get
        {
            return _showTranslationOption;
        }
        set
        {
            _showTranslationOption = value;
            NotifyOfPropertyChange(() => ShowTranslationOption);
        }
    }

    public string TranslationText
    {
        get
        {
            return _translationText;
        }
        set
        {
            _translationText = value;
            NotifyOfPropertyChange(() => TranslationText);
        }
    }

    public ICommand RefreshCommand { get; set; }
    public ICommand NavigateToCancellationsCommand { get; set; }
    public ICommand EventNumberSummaryCommand { get; set; }
    public ICommand ExpandMapCommand { get; set; }
    public ICommand FavouriteCommand { get; set; }
    public ICommand TranslationCommand { get; set; }

    /// <summary>
    /// Must be set before the screen activates; the navigation methods guard against null, but
    /// activation, the favourite, map and email actions do not.
    /// </summary>
    public ValsanoLocation Location { get; set; }

    public CourseViewModel(
        IToastProvider toastProvider,
        INavigator navigationService,
        IValsanoUserManager valsanoUserManager,
        IValsanoApi valsanoApi,
        IValsanoSessionManager valsanoSessionManager,
        IDialogProvider dialogProvider,
        IValsanoFavouritesManager favouritesManager,
        ICacheManager cacheManager,
        IEventPlannerManager eventPlannerManager)
    {
        _toastProvider = toastProvider;
        _navigationService = navigationService;
        _valsanoUserManager = valsanoUserManager;
        _valsanoApi = valsanoApi;
        _valsanoSessionManager = valsanoSessionManager;
        _dialogProvider = dialogProvider;
        _favouritesManager = favouritesManager;
        _cacheManager = cacheManager;
        _eventPlannerManager = eventPlannerManager;

        // Left empty until activation replaces it with the location's short name.
        DisplayName = string.Empty;

        RefreshCommand = new Microsoft.Maui.Controls.Command(async () => await LoadCourseInfo());
        // The lambda reads Location when the command runs, not when the constructor runs, so a
        // Location assigned later is used.
        NavigateToCancellationsCommand = new Microsoft.Maui.Controls.Command(async () => await _navigationService.NavigateToCancellations(Location.Name, Location.ShortName));

        EventNumberSummaryCommand = new Microsoft.Maui.Controls.Command(async () => await _dialogProvider.ShowAlert(
            "Event Number",
            "Event numbers may not be available for brand new events",
            "Ok"));
        ExpandMapCommand = new Microsoft.Maui.Controls.Command(async () => await ExpandMap());

        FavouriteCommand = new Microsoft.Maui.Controls.Command(ToggleFavourite);
        TranslationCommand = new Microsoft.Maui.Controls.Command(ToggleTranslations);
    }

    /// <summary>
    /// Recomputes all per-location display state on each activation, then defers to the base screen
    /// activation.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = Location.ShortName;
        ShowEventNumberHelp = !Location.Stats.RunNumberAvailable;
        // Tags whose Id ends in 'N' get a red background; all others use the primary label colour.
        Tags = new ObservableCollection<Tag>(Location.Tags.Select(x => new Tag(x) { BackgroundColour = x.Id.EndsWith('N') ? Colors.Red : Colours.ColourPrimaryLabelColour }));

        if (_valsanoSessionManager.SignedInValsanoner is not null)
        {
            // Takes the first three matching finishes and the first three matching volunteer
            // entries in list order, merges them, sorts by date newest first and keeps three.
            // Example: finishes on 1, 8 and 15 March plus a volunteer entry on 22 March give 22,
            // 15 and 8 March.
            Results = _valsanoSessionManager.SignedInValsanoner.AllValsanos
                .Where(x => x.ShortName == Location.ShortName)
                .Take(3)
                .Select(x => Event.FromValsano(x))
                .Concat(_valsanoSessionManager.SignedInValsanoner.VolunteerSummariesDetailed
                      .Where(x => x.EventShortName == Location.ShortName)
                      .Take(3)
                      .Select(x => Event.FromVolunteer(x)))
                .OrderByDescending(x => x.Date)
                .Take(3)
                .ToList();

            // HasVisited is only ever set to true here; when there are no results it keeps
            // whatever value it already had.
            if (Results.Any())
            {
                HasVisited = true;
                VisitedText = $"You last visited this event on {Results.First().FormattedDate}";
            }
        }

        // Compares whole days, so a visit planned for today still counts; EventNumber is matched
        // against Location.Id, and the earliest remaining visit is shown.
        var future = _eventPlannerManager.Items.Values
            .Where(x => x.Date.Date >= DateTime.Now.Date && x.EventNumber == Location.Id)
            .OrderBy(x => x.Date)
            .ToList();

        if (future.Any())
        {
            IsPlanned = true;
            PlannedText = $"Visit planned for {future.First().FormattedDate}";
        }
        else
        {
            IsPlanned = false;
        }

        IsPrivate = Location.Status == LocationStatus.Private;

        // The not-started warning needs both a coming-soon status and no run numbers; a
        // coming-soon location that already has run numbers shows no warning.
        ShowNotStartedWarning = Location.Status == LocationStatus.ComingSoon && !Location.Stats.RunNumberAvailable;

        SetFavouriteIcon();
        SetCancellations();

        // Summary is null only until the first load, because LoadCourseInfo sets it to an empty
        // string, so later activations do not raise the loading flag again.
        if (ShouldRefresh())
        {
            IsLoading = true;
        }

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Fetches reviews on every call, and event data only when the cache is missing or older than a
    /// day. When fresh data cannot be fetched it falls back to stale cached data, and at most one
    /// error toast is shown per call.
    /// </summary>
    public async Task LoadCourseInfo()
    {
        if (Location == null)
        {
            NoData = true;
            IsLoading = false;
            _toastProvider.Show("This event does not exist", true);
            return;
        }

        // Clears the visible state first so that a failed load does not leave old text or the
        // reviews flag showing.
        Summary = string.Empty;
        Description = string.Empty;
        AnyReviews = false;
        NoData = false;
        LoadMoreVisible = false;

        // The key includes the language so that translated and default versions are cached
        // separately. Example: Id 42 gives "course-42", and "course-42-fr" once French is
        // selected.
        var cacheName = $"course-{Location.Id}{(_translationLanguage != null ? "-" + _translationLanguage : string.Empty)}";
        var data = _cacheManager.GetItem<CacheItem<EventData>>(cacheName);
        // An entry saved at 10:00 UTC yesterday counts as stale after 10:00 UTC today.
        var load = data == null || data.LastModifiedDate.AddDays(1) < DateTime.UtcNow;

        var tasks = new List<Task>();

        // Stays null when the cached copy is fresh, which is what the first branch below tests.
        Task<ValsanoApiResponse<EventData>> getEventTask = null;

        if (load)
        {
            getEventTask = _valsanoApi.GetEvent(Location.Id, locale: _translationLanguage);
            tasks.Add(getEventTask);
        }

        // Reviews are requested sorted by "likes"; when nobody is signed in, the user id passed is
        // null.
        var getReviewsTask = _valsanoApi.GetReviews(Location.Id, _valsanoUserManager?.AuthenticatedUser?.Id, "likes");
        tasks.Add(getReviewsTask);

        // Both requests run at once, and their results are read only after both have finished.
        await Task.WhenAll(tasks);

        // With no fetch started, load was false, which means data was non-null and fresh, so
        // data.Value can be read here.
        if (getEventTask == null)
        {
            ShowCourseData(data.Value);
        }
        else if (getEventTask.Result.Success)
        {
            ShowCourseData(getEventTask.Result.Data);
            _cacheManager.SaveItem(cacheName, new CacheItem<EventData> { LastModifiedDate = DateTime.UtcNow, Value = getEventTask.Result.Data });
        }
        else if (data != null)
        {
            ShowCourseData(data.Value);
        }
        else
        {
            NoData = true;
        }

        // A failed reviews request leaves the previous Reviews list in place, but AnyReviews stays
        // false from the reset above.
        if (getReviewsTask.Result.Success)
        {
            Reviews = getReviewsTask.Result.Data.ToList();
            AnyReviews = Reviews.Any();
            LoadMoreVisible = getReviewsTask.Result.Paging?.MoreItems ?? false;
        }

        if ((getEventTask != null && !getEventTask.Result.Success) || !getReviewsTask.Result.Success)
        {
            // When both requests fail, only the event error is shown.
            var errorMessage = getEventTask is { Result.Success: false } ? getEventTask.Result.Error : getReviewsTask.Result.Error;
            _toastProvider.Show(errorMessage, true);
        }

        IsLoading = false;
    }

    public async Task NavigateToEventSchedule()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToEventSchedule(Location);
    }

    public async Task NavigateToValsanoResults()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToResults(Location);
    }

    public async Task NavigateToMyResults()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToEvent(_valsanoSessionManager.SignedInValsanoner, Location.ShortName);
    }

    public async Task NavigateToEventSurvey()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToEventSurvey(Location);
    }

    public async Task NavigateToWriteReview()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToWriteReview(Location.Id, Location.ShortName);
    }

    public async Task NavigateToReviews()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToReviews(Location.Id, Location.ShortName);
    }

    public async Task NavigateToDetailedStatistics()
    {
        if (Location == null)
        {
            return;
        }

        await _navigationService.NavigateToEventDetailedStatistics(Location);
    }

    /// <summary>
    /// Opens the platform maps app at the location's latitude and longitude; there is no null check
    /// on Location here.
    /// </summary>
    public Task LaunchNavigation()
    {
        return Microsoft.Maui.ApplicationModel.Map.OpenAsync(new Microsoft.Maui.Devices.Sensors.Location(Location.Position.Latitude, Location.Position.Longitude));
    }

    /// <summary>
    /// MapUrl is null until ShowCourseData has run; any failure to open the browser is swallowed.
    /// </summary>
    public async Task ExpandMap()
    {
        try
        {
            await Browser.OpenAsync(MapUrl);
        }
        catch
        {
            // Unable to launch map url
        }
    }

    /// <summary>
    /// The recipient's local part is the location name with hyphens removed, so "Green-Park"
    /// becomes "GreenPark"; any failure to open a mail client is swallowed.
    /// </summary>
    public async Task LaunchEmail()
    {
        try
        {
            await Email.ComposeAsync(new EmailMessage
            {
                To = [SanitiseEventName(Location.Name) + "@valsano.example"]
            });
        }
        catch
        {
            // Unable to launch email client
        }
    }

    /// <summary>
    /// Lets the view clear the loading state once its map has finished loading.
    /// </summary>
    public void MapLoaded()
    {
        IsLoading = false;
    }

    /// <summary>
    /// Returns early when no image is selected; if clearing the selection below triggers this
    /// method again, the same guard stops it.
    /// </summary>
    public async Task ReviewImageSelected(Review review)
    {
        if (review.SelectedImage == null)
        {
            return;
        }

        // We want this to show again if user hits back
        review.SelectedImage = null;

        // Passes every image of the review, not only the one that was tapped.
        await _navigationService.NavigateToReviewImages(Location.ShortName, review.Images.ToList());
    }

    /// <summary>
    /// Sends users who are not authorised to sign in instead of liking. An already liked review is
    /// left unchanged, because unliking is not supported.
    /// </summary>
    public async Task LikeReview(Review review)
    {
        if (!_valsanoUserManager.UserIsAuthorised())
        {
            await _navigationService.NavigateToAuth();
            return;
        }

        if (review.Liked)
        {
            // Cannot unlike, just return
            return;
        }

        // Update
        review.Liked = true;
        // The like count is updated locally before the API call, and the response is not
        // inspected, so Liked and Likes stay as set whatever the call returns.
        review.Likes++;

        // Update silently
        await _valsanoApi.LikeReview(review.ValsanoId, review.UserId, _valsanoUserManager.AuthenticatedUser.Id);
    }

    public async Task ShowReviewOptions(Review review)
    {
        // Any return value other than the two option labels, such as a dismissed dialog, matches
        // no case and does nothing.
        var option = await _dialogProvider.ShowAlert("Options", ["Report Review", "Copy Review"]);

        switch (option)
        {
            case "Report Review":
                await _navigationService.NavigateToReport(review.ReviewId, "review");
                break;
            case "Copy Review":
                await Clipboard.SetTextAsync($"{review.Title}\n{review.Body}\n{review.ReviewMeta}");
                _toastProvider.Show("Review copied to clipboard", false);
                break;
        }
    }

    /// <summary>
    /// Copies the formatted event fields into the bound properties and decides which translation
    /// prompt to offer.
    /// </summary>
    private void ShowCourseData(EventData data)
    {
        Summary = data.Summary;
        Description = data.Description;
        StartTimeText = data.StartTime;
        Cafe = data.Cafe;
        Facilities = data.FormattedFacilities;
        Directions = data.FormattedDirections;
        MapUrl = data.MapUrl;
        AverageAttendance = data.FormattedAverageAttendance;
        Records = data.FormattedRecords;

        var locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        // Offers a translation only when the page is in its default language and has a translation
        // for the current UI language. Example: with a French UI and an "fr" translation, the
        // prompt uses the display name of the "fr" culture.
        if (data.Language.IsDefault && data.Language.Translations.Any(x => x.Language == locale))
        {
            ShowTranslationOption = true;
            TranslationText = "View this page in " +  new CultureInfo(locale).DisplayName;
        }
        else if (!data.Language.IsDefault)
        {
            ShowTranslationOption = true;
            TranslationText = "View the original version of this page";
        }

        // The next event number is computed from Location only when the stats report that run
        // numbers are available.
        EventNumberText = Location.Stats.RunNumberAvailable
            ? $"The next event number will be {EventNumberCalculator.CalculateNextEventNumber(Location)}"
            : $"No information available";
    }

    /// <summary>
    /// Null means ShowCourseData has never run and LoadCourseInfo has not reset the summary yet.
    /// </summary>
    private bool ShouldRefresh()
    {
        return Summary == null;
    }

    private void SetCancellations()
    {
        // Only the ThisWeek and Future cases set values. Any other type leaves
        // HasCancellations as it was, which is false on a fresh instance.
        switch (Location.CancellationType)
        {
            case CancellationType.ThisWeek:
                CancellationText = "The next event is cancelled";
                CancellationBannerVariant = BannerViewVariant.Danger;
                HasCancellations = true;
                break;
            case CancellationType.Future:
                CancellationText = $"Upcoming cancellations";
                CancellationBannerVariant = BannerViewVariant.Warning;
                HasCancellations = true;
                break;
        }
    }

    /// <summary>
    /// Favourites are matched by Location.Name; a toast is shown only when a favourite is added,
    /// and the icon is refreshed in both cases.
    /// </summary>
    private void ToggleFavourite()
    {
        if (_favouritesManager.FavouriteExists(Location.Name))
        {
            _favouritesManager.RemoveFavourite(Location.Name);
        }
        else
        {
            _favouritesManager.AddFavourite(new ValsanoFavourite
            {
                Name = Location.Name,
                ShortName = Location.ShortName
            });

            _toastProvider.Show("Added to favourites", false);
        }

        SetFavouriteIcon();
    }

    /// <summary>
    /// Switches between the current UI language and null, where a null or blank value counts as
    /// off. Only IsLoading is changed here; the next LoadCourseInfo uses the new language for its
    /// cache key and API locale.
    /// </summary>
    private void ToggleTranslations()
    {
        _translationLanguage = string.IsNullOrWhiteSpace(_translationLanguage)
            ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            : null;

        IsLoading = true;
    }

    private void SetFavouriteIcon()
    {
        FavouriteIcon = _favouritesManager.FavouriteExists(Location.Name) ? "favourite_filled" : "favourite";
    }

    /// <summary>
    /// Removes only hyphens; every other character of the name is kept.
    /// </summary>
    private string SanitiseEventName(string name)
    {
        return name.Replace("-", string.Empty);
    }
}
