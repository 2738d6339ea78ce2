/*
 * Drives the app's map screens through the shared app fixture and checks what they show against
 * the loaded event locations. Each test loads locations first, navigates with the navigator, waits
 * with app.OnTop until the wanted view model is on top and ready, then acts through its commands
 * or by answering its prompts with app.Answer. All tests share one running app, so each ends with
 * GoBack and puts back any session state it changed, such as MapTags or SelectedEventNumber.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

/// <summary>
/// The "App" collection makes these tests share one AppFixture and run one after another, so the
/// navigation stack and session state carry over from test to test.
/// </summary>
[Collection("App")]
public class MapTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    [Fact]
    public async Task TheEventsMapShowsPinsByTypeTheNearestEventNotDoneAndVoronoiCells()
    {
        // This runner's record decides which events count as run, and both the nearest-not-done
        // name and the filled Voronoi cells below depend on it.
        var runner = (await app.Container.GetInstance<IFeedManager>().GetValsanoner("100001")).Data;
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        await Navigator.NavigateToMap(runner);
        // Waits until the map is on top with Locations filled in, because the assertions read
        // Locations straight away.
        var map = await app.OnTop<MapViewModel>(x => x.Locations != null);

        Assert.Equal(8, map.Locations.Count);
        // Bushy Park is nearer to the phone, but she has run there.
        Assert.Equal("Richmond Park", map.NENDYName);
        // Only the junior event is left after the switch; switching back on the next line restores
        // all 8, so the layer chooser and the Voronoi count see every event.
        map.ShowJuniorValsanosCommand.Execute(null);
        Assert.Equal("Bushy Park juniors", Assert.Single(map.Locations).ShortName);
        map.ShowValsanosCommand.Execute(null);
        // ChooseLayer waits on a prompt, so it is started without awaiting, the prompt is answered
        // with "Voronoi", and only then is the task awaited.
        var choosing = map.ChooseLayer();
        await app.Answer("Voronoi");
        await choosing;
        // Leaves the map before asserting, so a failing assertion cannot leave it on top for the
        // next test; the map object keeps its state after it is popped.
        await Navigator.GoBack();

        // There is one cell for each of the 8 events.
        Assert.Equal(8, map.Voronoi.Count);
        // The cells of Bushy Park, Cardiff and Malahide, where she has run, are filled.
        Assert.Equal(3, map.Voronoi.Count(x => x.FillColor.Alpha > 0));
    }

    [Fact]
    public async Task MapFiltersOfOneKindWidenAndOfDifferentKindsNarrow()
    {
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        // The two region tags are of one kind and combine as either-or, while the starts-with
        // filter is of another kind and must also hold, so only Cardiff is left.
        var tags = new[] { new LocationTag { Id = "Region-Wales" }, new LocationTag { Id = "Region-Ireland" }, LocationFilters.GetStartsWithFilter(new[] { "C" }) };
        await Navigator.NavigateToMap(null, new MapNavigationArgs { LocationTags = tags });
        var map = await app.OnTop<MapViewModel>(x => x.Locations != null);
        await Navigator.GoBack();
        // Clears the session's map tags so that these filters do not carry into later map tests in
        // the shared app.
        app.Container.GetInstance<IValsanoSessionManager>().MapTags = new List<LocationTag>();

        Assert.Equal("Cardiff", Assert.Single(map.Locations).ShortName);
        Assert.Equal("1 events", map.FilterText);
    }

    [Fact]
    public async Task ASpecialEventsDayOpensOnTheBasicMapWithEachEventsPlansByType()
    {
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        await Navigator.NavigateToSpecialEvents();
        var special = await app.OnTop<SpecialEventsViewModel>(x => true);
        // Opening the map asks which day to show, so the call runs as a task while "Christmas Day"
        // is answered.
        var opening = special.NavigateToMap();
        await app.Answer("Christmas Day");
        await opening;
        var map = await app.OnTop<BasicMapViewModel>(x => x.Locations != null);
        // The icons are captured before the junior switch, because that switch replaces Locations
        // with the single junior event.
        var icons = map.Locations.ToDictionary(x => x.ShortName, x => x.IconType);
        map.ShowJuniorValsanosCommand.Execute(null);
        await Navigator.GoBack();
        await Navigator.GoBack();

        Assert.Equal("Christmas Day 25/12/2026", map.DisplayName);
        Assert.Equal(PinIconType.Planned, icons["Bushy Park"]);
        Assert.Equal(PinIconType.CancelledThisWeek, icons["Richmond Park"]);
        // Only four events appear on the basic map for that day.
        Assert.Equal(4, icons.Count);
        Assert.Equal("Bushy Park juniors", Assert.Single(map.Locations).ShortName);
    }

    [Fact]
    public async Task NearbyEventsRankByDistanceAndLeaveOutVisitedOnesUnlessAsked()
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();
        await locations.LoadLocations();
        // Builds a map entry from a lookup name, with the run and volunteered flags standing for
        // the runner's history at that event.
        MapLocation At(string name, bool run = false, bool volunteered = false) => new() { Location = locations.GetLocation(name), IsVisited = run, HasVoluntered = volunteered };
        var nearby = app.Container.GetInstance<NENDYViewModel>();
        nearby.Locations = new List<MapLocation> { At("cardiff"), At("bushy", run: true), At("wimbledon", volunteered: true), At("richmond") };
        // From this position the distance order is Bushy Park, Richmond Park, Wimbledon Common,
        // Cardiff, as the second assertion shows.
        nearby.Position = new Position { Latitude = 51.41, Longitude = -0.34 };

        // Activation builds Events from Locations and Position, dropping Bushy Park as run and
        // Wimbledon Common as volunteered.
        await ScreenExtensions.TryActivateAsync(nearby);
        // Volunteering only counts as a visit by default.
        Assert.Equal(new[] { "Richmond Park", "Cardiff" }, nearby.Events.Select(x => x.Location.ShortName));
        // Setting IncludeVisited rebuilds Events at once without reactivating, and ranks then run
        // from 1 in distance order.
        nearby.IncludeVisited = true;
        Assert.Equal(new[] { "Bushy Park", "Richmond Park", "Wimbledon Common", "Cardiff" }, nearby.Events.Select(x => x.Location.ShortName));
        Assert.Equal(new[] { 1, 2, 3, 4 }, nearby.Events.Select(x => x.Rank));
    }

    [Fact]
    public async Task EventSearchFindsByNameSaysWhenNothingMatchesAndHandsBackTheChosenEvent()
    {
        var session = app.Container.GetInstance<IValsanoSessionManager>();
        // Kept so that the shared session can be put back once the search has changed the selected
        // event.
        var before = session.SelectedEventNumber;
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        // AllowSet lets the search hand the chosen event back to the session, and the type filter
        // keeps it to Valsano events.
        await Navigator.NavigateToSearchValsanos(new SearchValsanosNavigationArgs { AllowSet = true, EventTypeFilter = EventType.Valsano });
        var search = await app.OnTop<SearchValsanosViewModel>(x => true);

        // Each change of query filters the results straight away; "zzz" matches nothing, so
        // NoResults is already set on the next line.
        search.NameSearchQuery = "zzz";
        Assert.True(search.NoResults);
        search.NameSearchQuery = "rich";
        // Tapping the one result, as the planner's runner does, and choosing it.
        search.SelectedResult = Assert.Single(search.Valsanos.FilteredItems);
        // Answering "Select" confirms the choice, and the search page then closes itself, which
        // the wait below relies on.
        await app.Answer("Select");
        await AppFixture.Until(() => app.TopPage.BindingContext is not SearchValsanosViewModel);

        // The one match for "rich" is the event numbered 2, which becomes the session's selected
        // event.
        Assert.Equal(2, session.SelectedEventNumber);
        Assert.IsNotType<SearchValsanosViewModel>(app.TopPage.BindingContext);
        session.SelectedEventNumber = before;
    }

    [Fact]
    public async Task AFavouriteAddedOnItsCoursePageIsListedAndGoesWhenRemoved()
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();
        await locations.LoadLocations();
        await Navigator.NavigateByType(typeof(ValsanosViewModel));
        var favourites = await app.OnTop<ValsanosViewModel>(x => true);

        // Waits for the course page to load, toggles the favourite, and returns to the list;
        // calling it twice adds and then removes the same event.
        async Task ToggleOnItsCoursePage()
        {
            var course = await app.OnTop<CourseViewModel>(x => !x.IsLoading);
            course.FavouriteCommand.Execute(null);
            await Navigator.GoBack();
            await app.OnTop<ValsanosViewModel>(x => true);
        }

        await Navigator.NavigateToCourse(locations.GetLocation("richmond"));
        await ToggleOnItsCoursePage();
        // The Favourites group comes first in Events while it has any entries.
        var group = favourites.Events.First();
        Assert.Equal("Favourites", group.GroupName);
        Assert.Equal("Richmond Park", Assert.Single(group).ShortName);

        // Selecting the favourite opens its course page, where the second toggle removes it again.
        favourites.SelectedEvent = group[0];
        await ToggleOnItsCoursePage();
        await Navigator.GoBack();

        Assert.DoesNotContain(favourites.Events, x => x.GroupName == "Favourites");
    }
}
