/*
 * Turns each navigation request into a call on the Caliburn.Micro MAUI navigation service. The
 * target view model is named by type. Its arguments are packed into a string-keyed dictionary
 * whose keys the target screen must read back by the same names. Overloads with fewer arguments
 * forward to a fuller overload, filling the rest with null or false. Every forward navigation
 * passes true as the animation flag. Each method returns the service's task without awaiting it.
 * Only the map navigation touches shared state: it writes the map tags into the session manager
 * before the map screen opens.
 */
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.ViewModels;

namespace Valsano.Framework;

/// <summary>
/// Holds no navigation state of its own beyond the two injected services; all the per-screen data
/// travels in the parameter dictionaries.
/// </summary>
public class Navigator : INavigator
{
    /// <summary>
    /// Does every page change; each public method ends in one call on this service.
    /// </summary>
    private readonly Caliburn.Micro.Maui.INavigationService _navigationService;
    /// <summary>
    /// Used only by the full map overload, which stores the requested location tags here for the
    /// map screen.
    /// </summary>
    private readonly IValsanoSessionManager _valsanoSessionManager;

    public Navigator(
        Caliburn.Micro.Maui.INavigationService navigationService, 
        IValsanoSessionManager valsanoSessionManager)
    {
        _navigationService = navigationService;
        _valsanoSessionManager = valsanoSessionManager;
    }

    /// <summary>
    /// Pops the current page, forwarding the caller's animation choice; unlike the other methods
    /// this one does not force animation on.
    /// </summary>
    public Task GoBack(bool animated = true)
    {
        return _navigationService.GoBackAsync(animated);
    }

    /// <summary>
    /// Navigates with no parameters, so the given type must be a view model the service can resolve
    /// and that needs no dictionary input.
    /// </summary>
    public Task NavigateByType(Type type)
    {
        return _navigationService.NavigateToViewModelAsync(type, null, true);
    }

    /// <summary>
    /// The parameterless screens below open with a null parameter object, so they must load
    /// everything they need themselves.
    /// </summary>
    public Task NavigateToAbout() => _navigationService.NavigateToViewModelAsync<AboutViewModel>(null, true);
    public Task NavigateToFindClub() => _navigationService.NavigateToViewModelAsync<FindClubViewModel>(null, true);
    public Task NavigateToManageClubs() => _navigationService.NavigateToViewModelAsync<ManageClubsViewModel>(null, true);
    public Task NavigateToChallengeOptions() => _navigationService.NavigateToViewModelAsync<ChallengeOptionsViewModel>(null, true);
    public Task NavigateToAuth() => _navigationService.NavigateToViewModelAsync<AuthViewModel>(null, true);
    public Task NavigateToManageFriends() => _navigationService.NavigateToViewModelAsync<ManageFriendsViewModel>(null, true);
    public Task NavigateToEventPlanner() => _navigationService.NavigateToViewModelAsync<EventPlannerViewModel>(null, true);
    public Task NavigateToEventPlannerOptions() => _navigationService.NavigateToViewModelAsync<EventPlannerOptionsViewModel>(null, true);

    public Task NavigateToCreateLeague() => _navigationService.NavigateToViewModelAsync<CreateLeagueViewModel>(null, true);

    public Task NavigateToJoinLeague() => _navigationService.NavigateToViewModelAsync<JoinLeagueViewModel>(null, true);
    public Task NavigateToFindLeague() => _navigationService.NavigateToViewModelAsync<FindLeagueViewModel>(null, true);
    public Task NavigateToSpecialEvents() => _navigationService.NavigateToViewModelAsync<SpecialEventsViewModel>(null, true);
    public Task NavigateToPaceCalculator() => _navigationService.NavigateToViewModelAsync<PaceCalculatorViewModel>(null, true);
    public Task NavigateToStatistics() => _navigationService.NavigateToViewModelAsync<StatisticsViewModel>(null, true);
    public Task NavigateToCustomChallengeType() => _navigationService.NavigateToViewModelAsync<CustomChallengeTypeViewModel>(null, true);
    
    public Task NavigateToHelp() => _navigationService.NavigateToViewModelAsync<HelpViewModel>(null, true);
    public Task NavigateToLeaguesHelp() => _navigationService.NavigateToViewModelAsync<LeaguesHelpViewModel>(null, true);
    public Task NavigateToNotes() => _navigationService.NavigateToViewModelAsync<NotesViewModel>(null, true);
    
    public Task NavigateToSignIn() => _navigationService.NavigateToViewModelAsync<SignInViewModel>(null, true);
    public Task NavigateToFindChallenge() => _navigationService.NavigateToViewModelAsync<FindChallengeViewModel>(null, true);
    public Task NavigateToManageAccount() => _navigationService.NavigateToViewModelAsync<ManageAccountViewModel>(null, true);
    /// <summary>
    /// The challenge screen receives the runner under "Valsanoner", the same key the profile, map
    /// and event screens use.
    /// </summary>
    public Task NavigateToChallenge(ValsanonerDetailed valsanoner) => _navigationService.NavigateToViewModelAsync<ChallengeViewModel>(new Dictionary<string, object> { { "Valsanoner", valsanoner } }, true);

    /// <summary>
    /// The key "AllowSelect" carries the args' AllowSet value, so the search screen reads it under
    /// a name that differs from the property.
    /// </summary>
    public Task NavigateToSearchValsanos(SearchValsanosNavigationArgs args)
    {
        // The three filter values go in as they are, even when null, so the search screen must
        // accept any of them being absent in value.
        var parameters = new Dictionary<string, object> {
                { "AllowSelect", args.AllowSet },
                { "EventTypeFilter", args.EventTypeFilter },
                { "EventDate", args.EventDate },
                { "CountriesFilter", args.CountriesFilter } };
        return _navigationService.NavigateToViewModelAsync<SearchValsanosViewModel>(parameters, true);
    }

    /// <summary>
    /// Shortest profile overload: forwards with no runner data, which then forwards again with
    /// follow left enabled.
    /// </summary>
    public Task NavigateToProfile(string name, string barcode)
    {
        return NavigateToProfile(name, barcode, null);
    }

    /// <summary>
    /// Middle overload: keeps the caller's runner data and passes false for disableFollow.
    /// </summary>
    public Task NavigateToProfile(string name, string barcode, ValsanonerDetailed? valsanonerDetailed)
    {
        return NavigateToProfile(name, barcode, valsanonerDetailed, false);
    }

    /// <summary>
    /// Each profile overload ends here, so this is the only place that builds the profile parameter
    /// set.
    /// </summary>
    public Task NavigateToProfile(string name, string barcode, ValsanonerDetailed? valsanonerDetailed, bool disableFollow)
    {
        // The runner data may be null and is still added under "Valsanoner", so the target must
        // accept a null value for that key.
        var parameters = new Dictionary<string, object>
            {
                {"Name", name},
                {"Barcode", barcode},
                {"Valsanoner",valsanonerDetailed },
                {"DisableFollow", disableFollow }
            };
        return _navigationService.NavigateToViewModelAsync<ProfileViewModel>(parameters, true);
    }

    /// <summary>
    /// Sends only the other runner's barcode under "TheirBarcode"; the compare screen has to find
    /// the current user's side on its own.
    /// </summary>
    public Task NavigateToCompare(string theirBarcode)
    {
        var parameters = new Dictionary<string, object>
            {
                {"TheirBarcode", theirBarcode},
            };
        return _navigationService.NavigateToViewModelAsync<CompareViewModel>(parameters, true);
    }

    /// <summary>
    /// Identifies a results page by event name and run number, using the "Name" key the
    /// cancellations and result summary screens also read.
    /// </summary>
    public Task NavigateToResults(string eventName, int runNumber)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Name", eventName},
                {"RunNumber", runNumber},
            };
        return _navigationService.NavigateToViewModelAsync<ResultsViewModel>(parameters, true);
    }


    /// <summary>
    /// Opens the same results screen with only a "Location" entry, so that screen must handle
    /// either this key or the name and run number pair.
    /// </summary>
    public Task NavigateToResults(ValsanoLocation location)
    {
        var parameters = new Dictionary<string, object> { { "Location", location } };
        return _navigationService.NavigateToViewModelAsync<ResultsViewModel>(parameters, true);
    }

    /// <summary>
    /// Location-based summary carrying a prepared results list; it shares the "RunNumber", "Date"
    /// and "Barcode" keys with the name-based overloads below.
    /// </summary>
    public Task NavigateToResultSummary(ValsanoLocation location, int runNumber, string date, string barcode, List<ValsanoResult> results)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Location", location},
                {"RunNumber", runNumber},
                {"Date", date },
                {"Barcode", barcode},
                {"Results", results },
            };
        return _navigationService.NavigateToViewModelAsync<ResultSummaryViewModel>(parameters, true);
    }
    
    /// <summary>
    /// Forwards with null achievements, so the summary opens without achievement data.
    /// </summary>
    public Task NavigateToResultSummary(string eventName, int runNumber, string date, string barcode)
    {
        return NavigateToResultSummary(eventName, runNumber, date, barcode, null);
    }

    /// <summary>
    /// Name-based summary: sends "Name" and "Achievements" instead of the "Location" and "Results"
    /// used by the first overload, so the summary screen must cope with either set.
    /// </summary>
    public Task NavigateToResultSummary(string eventName, int runNumber, string date, string barcode, List<Achievement>? achievements)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Name", eventName},
                {"RunNumber", runNumber},
                {"Date", date },
                {"Barcode", barcode},
                {"Achievements", achievements },
            };
        return _navigationService.NavigateToViewModelAsync<ResultSummaryViewModel>(parameters, true);
    }

    /// <summary>
    /// Passes both the full event name and the short name, under "Name" and "ShortName".
    /// </summary>
    public Task NavigateToCancellations(string eventName, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Name", eventName},
                {"ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<CancellationsViewModel>(parameters, true);
    }

    /// <summary>
    /// The event email goes under "EventEmail" next to the roster and the short name.
    /// </summary>
    public Task NavigateToVolunteer(string email, ValsanoVolunteerRoster roster, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                {"EventEmail", email},
                {"Roster", roster },
                {"ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<VolunteerViewModel>(parameters, true);
    }

    /// <summary>
    /// The event id is sent under the key "ValsanoId", not "EventId" as the statistics screens
    /// further down use.
    /// </summary>
    public Task NavigateToWriteReview(int eventId, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                {"ValsanoId", eventId},
                {"ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<WriteReviewViewModel>(parameters, true);
    }

    /// <summary>
    /// Same key set as the review-writing screen, so both screens read the id from "ValsanoId".
    /// </summary>
    public Task NavigateToReviews(int eventId, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                {"ValsanoId", eventId},
                {"ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<ReviewsViewModel>(parameters, true);
    }

    /// <summary>
    /// The image list may be null and is still added to the dictionary.
    /// </summary>
    public Task NavigateToReviewImages(string eventShortName, List<ReviewImage>? images)
    {
        var parameters = new Dictionary<string, object>
            {
                {"ShortName", eventShortName },
                {"Images", images }
            };
        return _navigationService.NavigateToViewModelAsync<ReviewImagesViewModel>(parameters, true);
    }

    /// <summary>
    /// Forwards with a null labeler, so the chart screen receives a null value under
    /// "YAxisLabeler".
    /// </summary>
    public Task NavigateToLineChart(string title, List<LineChartItem> items)
    {
        return NavigateToLineChart(title, items, null);
    }
    
    /// <summary>
    /// The labeler is a function from an axis value to its label text; the chart screen, not this
    /// class, decides what a null labeler means.
    /// </summary>
    public Task NavigateToLineChart(string title, List<LineChartItem> items, Func<double, string>? YAxisLabeler)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Title", title},
                {"ChartItems", items },
                {"YAxisLabeler", YAxisLabeler }
            };
        return _navigationService.NavigateToViewModelAsync<LineChartViewModel>(parameters, true);
    }

    /// <summary>
    /// Candlestick counterpart of the line chart shortcut, also forwarding a null labeler.
    /// </summary>
    public Task NavigateToCandlestickChart(string title, List<CandlestickChartItem> items)
    {
        return NavigateToCandlestickChart(title, items, null);
    }

    /// <summary>
    /// Uses the same three keys as the line chart, so both chart screens read "Title", "ChartItems"
    /// and "YAxisLabeler".
    /// </summary>
    public Task NavigateToCandlestickChart(string title, List<CandlestickChartItem> items, Func<double, string>? YAxisLabeler)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Title", title},
                {"ChartItems", items },
                {"YAxisLabeler", YAxisLabeler }
            };
        return _navigationService.NavigateToViewModelAsync<CandlestickChartViewModel>(parameters, true);
    }

    /// <summary>
    /// A single flag under "IsUserMode" decides which mode the users screen opens in.
    /// </summary>
    public Task NavigateToUsers(bool isUserMode)
    {
        var parameters = new Dictionary<string, object>
            {
                { "IsUserMode", isUserMode }
            };
        return _navigationService.NavigateToViewModelAsync<UsersViewModel>(parameters, true);
    }

    /// <summary>
    /// Passes the location list together with a position under "Locations" and "Position".
    /// </summary>
    public Task NavigateToNENDY(List<MapLocation> locations, Position position)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Locations", locations },
                { "Position", position }
            };
        return _navigationService.NavigateToViewModelAsync<NENDYViewModel>(parameters, true);

    }

    /// <summary>
    /// Sends the item's URL and title; this method does not check or load the URL.
    /// </summary>
    public Task NavigateToNewsItem(string url, string title)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Url", url },
                { "Title", title }
            };
        return _navigationService.NavigateToViewModelAsync<NewsItemViewModel>(parameters, true);
    }

    /// <summary>
    /// Uses a fresh default MapNavigationArgs, whose LocationTags the next overload turns into an
    /// empty list if it is null.
    /// </summary>
    public Task NavigateToMap(ValsanonerDetailed valsanonerDetailed)
    {
        return NavigateToMap(valsanonerDetailed, new MapNavigationArgs());
    }

    /// <summary>
    /// Must update the session before navigating so the map screen finds the tags already in place
    /// when it loads.
    /// </summary>
    public Task NavigateToMap(ValsanonerDetailed valsanonerDetailed, MapNavigationArgs args)
    {
        // Every call overwrites MapTags; a null tag list becomes an empty list, so tags from an
        // earlier map visit do not carry over.
        _valsanoSessionManager.MapTags = args.LocationTags ?? new List<LocationTag>();

        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanonerDetailed },
                { "NavigationArgs", args }
            };
        return _navigationService.NavigateToViewModelAsync<MapViewModel>(parameters, true);
    }

    /// <summary>
    /// Unlike the full map, this touches no session state and passes only the args object.
    /// </summary>
    public Task NavigateToBasicMap(BasicMapNavigationArgs args)
    {
        var parameters = new Dictionary<string, object>
            {
                { "NavigationArgs", args },
            };
        return _navigationService.NavigateToViewModelAsync<BasicMapViewModel>(parameters, true);
    }

    /// <summary>
    /// The event screen gets the runner plus the event's short name.
    /// </summary>
    public Task NavigateToEvent(ValsanonerDetailed valsanonerDetailed, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanonerDetailed },
                { "ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<EventViewModel>(parameters, true);
    }

    /// <summary>
    /// The two numbers go under "FloatingIndex" and "FloatingIndexStartNumber", keys that differ
    /// from the parameter names.
    /// </summary>
    public Task NavigateToWilsonIndex(ValsanonerDetailed valsanonerDetailed, int floatingWilsonIndexNumber, int floatWilsonIndexStartNumber)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanonerDetailed },
                { "FloatingIndex", floatingWilsonIndexNumber },
                { "FloatingIndexStartNumber", floatWilsonIndexStartNumber }
            };
        return _navigationService.NavigateToViewModelAsync<WilsonIndexViewModel>(parameters, true);
    }

    /// <summary>
    /// Hands over summaries already fetched by the caller under "EventHistory".
    /// </summary>
    public Task NavigateToEventHistory(List<ValsanoEventHistorySummary> summaries, string eventShortName)
    {
        var parameters = new Dictionary<string, object>
            {
                { "EventHistory", summaries },
                { "ShortName", eventShortName }
            };
        return _navigationService.NavigateToViewModelAsync<EventHistoryViewModel>(parameters, true);
    }

    /// <summary>
    /// Course, schedule and survey screens all take the location under "Location".
    /// </summary>
    public Task NavigateToCourse(ValsanoLocation valsanoLocation)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Location", valsanoLocation },
            };
        return _navigationService.NavigateToViewModelAsync<CourseViewModel>(parameters, true);
    }

    /// <summary>
    /// Personal-best, age-grade and several other runner screens take only the runner under
    /// "Valsanoner".
    /// </summary>
    public Task NavigateToPBs(ValsanonerDetailed valsanonerDetailed)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanonerDetailed },
            };
        return _navigationService.NavigateToViewModelAsync<PBsViewModel>(parameters, true);
    }

    public Task NavigateToAgeGrade(ValsanonerDetailed valsanonerDetailed)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanonerDetailed },
            };
        return _navigationService.NavigateToViewModelAsync<AgeGradeViewModel>(parameters, true);
    }

    public Task NavigateToEventSchedule(ValsanoLocation valsanoLocation)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Location", valsanoLocation },
            };
        return _navigationService.NavigateToViewModelAsync<EventScheduleViewModel>(parameters, true);
    }

    /// <summary>
    /// The arguments come in as code then name; only the keys "Code" and "Name" matter to the
    /// league screen, not their order.
    /// </summary>
    public Task NavigateToLeague(string leagueCode, string leagueName)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Name", leagueName },
                { "Code", leagueCode }
            };
        return _navigationService.NavigateToViewModelAsync<LeagueViewModel>(parameters, true);
    }

    /// <summary>
    /// Forwards with no challenge to edit, so the items screen gets null under "ChallengeToEdit".
    /// </summary>
    public Task NavigateToCustomChallengeItems(CustomChallengeType customChallengeType)
    {
        return NavigateToCustomChallengeItems(customChallengeType, null);
    }

    /// <summary>
    /// The challenge to edit may be null and is still added under "ChallengeToEdit".
    /// </summary>
    public Task NavigateToCustomChallengeItems(CustomChallengeType customChallengeType, CustomChallenge? challengeToEdit)
    {
        var parameters = new Dictionary<string, object>
            {
                { "CustomChallengeType", customChallengeType },
                { "ChallengeToEdit", challengeToEdit }
            };
        return _navigationService.NavigateToViewModelAsync<CustomChallengeItemsViewModel>(parameters, true);
    }

    /// <summary>
    /// Two separate flags tell the congratulations screen whether to show run and volunteer
    /// content.
    /// </summary>
    public Task NavigateToRunCongrats(bool showForRuns, bool showForVolunteers)
    {
        var parameters = new Dictionary<string, object>
            {
                { "ShowForRuns", showForRuns },
                {"ShowForVolunteers", showForVolunteers }
            };
        return _navigationService.NavigateToViewModelAsync<RunCongratsViewModel>(parameters, true);
    }

    public Task NavigateToValsanosByYear(ValsanonerDetailed valsanoner)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Valsanoner", valsanoner },
            };
        return _navigationService.NavigateToViewModelAsync<ValsanosByYearViewModel>(parameters, true);
    }

    /// <summary>
    /// The keys are spelled as the volunteer summary screen reads them, including "AtheleteName";
    /// the achievements may be null.
    /// </summary>
    public Task NavigateToVolunteerSummary(string atheleteName, string eventShortName, int runNumber, string eventDate, string roleName, List<Achievement>? achievements)
    {
        var parameters = new Dictionary<string, object>
            {
                {"AtheleteName", atheleteName },
                {"EventShortName", eventShortName },
                {"RunNumber", runNumber },
                {"EventDate", eventDate },
                {"RoleName", roleName },
                {"Achievements", achievements }
            };
        return _navigationService.NavigateToViewModelAsync<VolunteerSummaryViewModel>(parameters, true);
    }

    /// <summary>
    /// The user object goes under "Athlete".
    /// </summary>
    public Task NavigateToBarcode(User athlete)
    {
        var parameters = new Dictionary<string, object>
            {
                {"Athlete", athlete }
            };
        return _navigationService.NavigateToViewModelAsync<BarcodeViewModel>(parameters, true);
    }

    /// <summary>
    /// Both the item id and its type are plain strings under "ItemId" and "Type".
    /// </summary>
    public Task NavigateToReport(string itemId, string type)
    {
        var parameters = new Dictionary<string, object>
            {
                {"ItemId", itemId },
                {"Type", type }
            };
        return _navigationService.NavigateToViewModelAsync<ReportViewModel>(parameters, true);
    }

    public Task NavigateToEventSurvey(ValsanoLocation location)
    {
        var parameters = new Dictionary<string, object> { { "Location", location } };
        return _navigationService.NavigateToViewModelAsync<EventSurveyViewModel>(parameters, true);
    }

    /// <summary>
    /// The selector picks which whole-number value of each summary the screen uses. With a selector
    /// such as s =&gt; s.Position, the screen would order or show runs by that value without this
    /// class knowing which field it is.
    /// </summary>
    public Task NavigateToFinishPositions(string title, List<ValsanonerRecentSummary> valsanos, Func<ValsanonerRecentSummary, int> propertySelector)
    {
        var parameters = new Dictionary<string, object>
            {
                { "DisplayName", title },
                { "Valsanos", valsanos },
                { "PropertySelector", propertySelector }
            };
        return _navigationService.NavigateToViewModelAsync<FinishPositionsViewModel>(parameters, true);
    }

    public Task NavigateToVolunteerRoles(ValsanonerDetailed valsanoner)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanoner },
            };
        return _navigationService.NavigateToViewModelAsync<VolunteerRolesViewModel>(parameters, true);
    }

    /// <summary>
    /// The title travels under "DisplayName", the same key the finish positions screen uses.
    /// </summary>
    public Task NavigateToTouristStreak(ValsanonerDetailed valsanoner, string title, List<Event> events)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanoner },
                { "DisplayName", title },
                { "Events", events }
            };
        return _navigationService.NavigateToViewModelAsync<TouristStreakViewModel>(parameters, true);
    }

    public Task NavigateToAgeCategoryRecords(ValsanonerDetailed valsanoner)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Valsanoner", valsanoner }
            };
        return _navigationService.NavigateToViewModelAsync<AgeCategoryRecordsViewModel>(parameters, true);
    }

    public Task NavigateToEventDetailedStatistics(ValsanoLocation location)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Location", location }
            };
        return _navigationService.NavigateToViewModelAsync<EventDetailedStatisticsViewModel>(parameters, true);
    }

    /// <summary>
    /// Statistics screens keyed by event id use "EventId", unlike the review screens' "ValsanoId".
    /// </summary>
    public Task NavigateToFastestAthletes(int eventId)
    {
        var parameters = new Dictionary<string, object>
            {
                { "EventId", eventId }
            };
        return _navigationService.NavigateToViewModelAsync<FastestAthletesViewModel>(parameters, true);
    }

    public Task NavigateToEventAgeCategoryRecords(ValsanoLocation location)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Location", location }
            };
        return _navigationService.NavigateToViewModelAsync<EventAgeCategoryRecordsViewModel>(parameters, true);
    }

    public Task NavigateToEventAgeGradeRecords(int eventId)
    {
        var parameters = new Dictionary<string, object>
            {
                { "EventId", eventId }
            };
        return _navigationService.NavigateToViewModelAsync<EventAgeGradeRecordsViewModel>(parameters, true);
    }

    /// <summary>
    /// Adds the group id next to the event id so the screen can limit fastest athletes to one
    /// group.
    /// </summary>
    public Task NavigateToEventClubFastestAthletes(int eventId, string groupId)
    {
        var parameters = new Dictionary<string, object>
            {
                { "EventId", eventId },
                { "GroupId", groupId }
            };
        return _navigationService.NavigateToViewModelAsync<EventClubFastestAthletesViewModel>(parameters, true);
    }

    /// <summary>
    /// Passes the user's position under "UserPosition", a key distinct from the "Position" used by
    /// the NENDY screen.
    /// </summary>
    public Task NavigateToMapOptions(Position userPosition)
    {
        var parameters = new Dictionary<string, object>
            {
                { "UserPosition", userPosition },
            };
        return _navigationService.NavigateToViewModelAsync<MapOptionsViewModel>(parameters, true);
    }

    /// <summary>
    /// Here the date is a DateTime under "Date", whereas the result summary overloads pass it as a
    /// string under the same key.
    /// </summary>
    public Task NavigateToEventOverview(List<ValsanoResult> results, string eventShortName, DateTime date, int runNumber)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Results", results },
                { "EventShortName", eventShortName },
                { "Date", date },
                { "RunNumber", runNumber },
            };
        return _navigationService.NavigateToViewModelAsync<EventOverviewViewModel>(parameters, true);
    }

    /// <summary>
    /// The type goes under "ChallengeType", not "CustomChallengeType" as the items screen reads it.
    /// </summary>
    public Task NavigateToCustomChallengeHelp(CustomChallengeType customChallengeType)
    {
        var parameters = new Dictionary<string, object>
            {
                { "ChallengeType", customChallengeType },
            };
        return _navigationService.NavigateToViewModelAsync<CustomChallengeHelpViewModel>(parameters, true);
    }

    public Task NavigateToSubscribeToChallenge(CustomChallenge challenge)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Challenge", challenge },
            };
        return _navigationService.NavigateToViewModelAsync<SubscribeToChallengeViewModel>(parameters, true);
    }

    /// <summary>
    /// The index type may be null and is still added under "IndexType".
    /// </summary>
    public Task NavigateToIndexChallenge(int index, ValsanonerDetailed valsanoner, string? indexType)
    {
        var parameters = new Dictionary<string, object>
            {
                { "Index", index },
                { "Valsanoner", valsanoner },
                { "IndexType", indexType }
            };
        return _navigationService.NavigateToViewModelAsync<IndexChallengeViewModel>(parameters, true);
    }

}
