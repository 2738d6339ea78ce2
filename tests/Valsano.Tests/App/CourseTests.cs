/*
 * Drives the course, schedule, detailed statistics, club results and survey screens through the
 * app's INavigator, then checks what their view models hold. Each test starts a navigation, waits
 * with app.OnTop or AppFixture.Until until the wanted view model is on top and ready, answers any
 * choice dialog with app.Answer, and then goes back to where it started. The tests share one app,
 * so anything a test changes is put back in finally blocks or by undoing the step. This covers the
 * saved runners, the session, the settings' clubs, the favourites and a location's cancellations.
 * AsJaneWithTomSaved sets up the runners for the tests that need them, and Open pairs a navigation
 * with its readiness check.
 */
using Caliburn.Micro;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Maui.Graphics;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

/// <summary>
/// Tests in one xUnit collection run one after another and share the fixture, so each test here
/// sees the navigation stack and managers as the previous one left them.
/// </summary>
[Collection("App")]
public class CourseTests(AppFixture app)
{
    /// <summary>
    /// Resolved from the container on each use rather than stored in a field.
    /// </summary>
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    [Fact]
    public async Task TheCoursePageShowsTheEventAndTheRunnersLatestVisitsAndTogglesTheFavourite()
    {
        var favourites = app.Container.GetInstance<IValsanoFavouritesManager>();
        var bushy = await Bushy();
        await AsJaneWithTomSaved(async () =>
        {
            var runner = await app.Container.GetInstance<IFeedManager>().GetValsanoner("100001");
            // Starts a session from the feed's data for runner 100001, so the course screen has a
            // runner whose visits it can list.
            app.Container.GetInstance<IValsanoSessionManager>().NewSession(runner.Data);
            // Ready only once loading has finished and a summary has been filled in, so the
            // assertions below read loaded values.
            var course = await Open<CourseViewModel>(() => Navigator.NavigateToCourse(bushy), x => !x.IsLoading && !string.IsNullOrEmpty(x.Summary));
            // Favourite state is read before and after the first toggle. The second toggle
            // restores the shared favourites for later tests, and the final assertion checks that
            // restore.
            var was = favourites.FavouriteExists("bushy");
            course.FavouriteCommand.Execute(null);
            var toggled = favourites.FavouriteExists("bushy");
            var icon = course.FavouriteIcon;
            course.FavouriteCommand.Execute(null);
            // Navigation is undone before any assertion runs, so a failed assertion cannot leave
            // this screen on top for the next test.
            await Navigator.GoBack();

            Assert.Equal("Bushy Park", course.DisplayName);
            Assert.Equal("09:00", course.StartTimeText);
            // The number is 80 because the run before it, #79, was the last one served.
            Assert.Equal("The next event number will be 80", course.EventNumberText);
            Assert.True(course.AnyReviews);
            // Runs and volunteering merge into the three newest visits.
            Assert.Equal(new[] { EventType.Valsano, EventType.Volunteer, EventType.Valsano }, course.Results.Select(x => x.EventType));
            Assert.Equal($"You last visited this event on {course.Results[0].FormattedDate}", course.VisitedText);
            Assert.NotEqual(was, toggled);
            // The icon name follows the state after the first toggle: "favourite_filled" when
            // bushy became a favourite, "favourite" when it stopped being one.
            Assert.Equal(toggled ? "favourite_filled" : "favourite", icon);
            Assert.Equal(was, favourites.FavouriteExists("bushy"));
        });
    }

    [Fact]
    public async Task TheScheduleListsTheEventsSaturdaysWithTheirRostersAndOpensAVolunteerPosition()
    {
        var schedule = await Open<EventScheduleViewModel>(async () => await Navigator.NavigateToEventSchedule(await Bushy()), x => !x.IsLoading && x.Items?.Any() == true);
        schedule.SelectedItem = schedule.Items[0];
        // ItemSelected shows a choice dialog and waits for it. The task is kept without awaiting,
        // so the test can answer first and only then await the finished selection.
        var selecting = schedule.ItemSelected();
        await app.Answer("Volunteer Roster");
        await selecting;
        var roster = await app.OnTop<VolunteerViewModel>(x => x.VolunteerPositions.Any());
        // The first GoBack leaves the volunteer roster and the second leaves the schedule.
        await Navigator.GoBack();
        await Navigator.GoBack();

        // Only ordinary items must fall on a Saturday, because special events such as Christmas
        // Day can fall on any weekday.
        Assert.All(schedule.Items.Where(x => x.SpecialEventName == null), x => Assert.Equal(DayOfWeek.Saturday, x.Date.DayOfWeek));
        Assert.Contains(schedule.Items, x => x.SpecialEventName == "Christmas Day" && x.Tags.Select(t => t.Label).SequenceEqual(new[] { "pending", "special" }));
        Assert.Equal("3 / 12 roles", schedule.Items[0].FormattedVolunteerRoster);
        Assert.Equal(schedule.Items[0].VolunteerRoster.FormattedDate, roster.Date);
        Assert.Contains(roster.VolunteerPositions, x => x.PositionName == "Run Director" && x.VolunteerName == "Tom Brown");
    }

    [Fact]
    public async Task ACancelledWeekShowsNoNumberAndTheNextWeekTakesIt()
    {
        var bushy = await Bushy();
        var schedule = app.Container.GetInstance<EventScheduleViewModel>();
        schedule.Location = bushy;
        // The cancelled date is the Saturday DateParser picks from today, which the first schedule
        // item is expected to match.
        var first = DateParser.NextDayOfWeek(DateTime.Today.Date, DayOfWeek.Saturday);
        // This changes the shared location object, so the finally block below must remove the
        // entry again even when loading throws.
        bushy.Cancellations.Add(new ValsanoCancellation { EventNumber = bushy.Id, Date = first });
        try
        {
            await schedule.LoadEventPlanner();
        }
        finally
        {
            // The entry was appended, so removing the last index takes out exactly the
            // cancellation added above.
            bushy.Cancellations.RemoveAt(bushy.Cancellations.Count - 1);
        }

        Assert.True(schedule.Items[0].IsCancelled);
        Assert.Equal("Not available", schedule.Items[0].FormattedRunNumber);
        // Bushy Park's last run served is #79 on 12 December.
        Assert.Equal(80, schedule.Items[1].RunNumber);
    }

    [Fact]
    public async Task DetailedStatisticsOpenTheFastestAthletesAndTheAgeCategoryAndAgeGradeRecords()
    {
        await AsJaneWithTomSaved(async () =>
        {
            // Accepted as soon as it is on top, because the statistics screen has no loading state
            // to wait for.
            var statistics = await Open<EventDetailedStatisticsViewModel>(async () => await Navigator.NavigateToEventDetailedStatistics(await Bushy()), x => true);
            var fastest = await Open<FastestAthletesViewModel>(statistics.NavigateToFastestAthletes, x => !x.IsLoading && x.Results.Any());
            await Navigator.GoBack();
            var ageCategories = await Open<EventAgeCategoryRecordsViewModel>(statistics.NavigateToAgeCategoryRecords, x => !x.IsLoading && x.Results.Any());
            await Navigator.GoBack();
            var ageGrades = await Open<EventAgeGradeRecordsViewModel>(statistics.NavigateToAgeGradedRecords, x => !x.IsLoading && x.Results.Any());
            await Navigator.GoBack();
            // Three GoBacks each leave a records screen and close to statistics; this fourth one
            // leaves statistics itself.
            await Navigator.GoBack();

            Assert.Equal("Bushy Park", statistics.DisplayName);
            Assert.Equal(new[] { "Daniel Evans", "Tom Brown" }, fastest.Results.Take(2).Select(x => x.AthleteName));
            // Positions must run 1, 2, … up to the count with no gaps or ties.
            Assert.Equal(Enumerable.Range(1, fastest.Results.Count), fastest.Results.Select(x => x.Position));
            // The active runner is pink and the other saved runners light blue.
            Assert.Equal(Colors.Pink.ToHex(), fastest.Results.Single(x => x.AthleteId == "100001").BackgroundColour);
            Assert.Equal(Colors.LightBlue.ToHex(), fastest.Results.Single(x => x.AthleteId == "100002").BackgroundColour);
            Assert.Contains(ageCategories.Results, x => x.AgeCategory == "VW40-44" && x.AthleteName == "Jane Smith" && x.EventType == EventType.Valsano);
            Assert.Equal("James Wilson", ageGrades.Results[0].AthleteName);
        });
    }

    [Fact]
    public async Task ClubResultsAskForAClubFirstAndThenListTheClubsFastestAthletes()
    {
        var settings = app.Container.GetInstance<IValsanoSettingsManager>();
        var statistics = app.Container.GetInstance<EventDetailedStatisticsViewModel>();
        statistics.Location = await Bushy();
        // The clubs are copied before clearing, so the copy survives the Clear and can be put back
        // in the finally block.
        var clubs = settings.Settings.ValsanoClubs.ToList();
        settings.Settings.ValsanoClubs.Clear();
        try
        {
            // With no clubs saved, NavigateToClubResults shows an alert instead of opening a
            // screen. The test answers the alert with Ok and then awaits the call.
            var alert = statistics.NavigateToClubResults();
            await app.Answer("Ok");
            await alert;

            // Adding one active club lets the same call open the club's fastest athletes.
            settings.Settings.ValsanoClubs.Add(new ValsanoClub { Id = "1832", Name = "Serpentine RC", IsActive = true });
            var club = await Open<EventClubFastestAthletesViewModel>(statistics.NavigateToClubResults, x => !x.IsLoading && x.Results.Any());
            await Navigator.GoBack();

            Assert.Equal(new[] { "Tom Brown", "Emily Clarke", "Jane Smith" }, club.Results.Select(x => x.AthleteName));
        }
        finally
        {
            settings.Settings.ValsanoClubs.Clear();
            clubs.ForEach(settings.Settings.ValsanoClubs.Add);
        }
    }

    [Fact]
    public async Task TheSurveyPostsItsAnswersAndSendsUnansweredQuestionsAsUnselected()
    {
        var bushy = await Bushy();
        // The course is opened first, so once Submit finishes the course screen is expected to be
        // on top again.
        await Navigator.NavigateToCourse(bushy);
        var survey = await Open<EventSurveyViewModel>(() => Navigator.NavigateToEventSurvey(bushy), x => true);
        survey.Dogs = EventSurveyDogs.Yes;
        survey.Laps = EventSurveyLaps.Two;
        await survey.Submit();
        var course = await app.OnTop<CourseViewModel>(x => !x.IsLoading && !string.IsNullOrEmpty(x.Summary));
        await Navigator.GoBack();

        using var http = new HttpClient();
        // Reads back the surveys the test server holds for event 1. The server's address comes
        // from the VALSANO_SERVER environment variable.
        var answer = await http.GetFromJsonAsync<JsonElement>(Environment.GetEnvironmentVariable("VALSANO_SERVER") + "/functions-host.example/api/events/1/surveys");
        // Last() is taken as the survey this test just posted.
        var kept = answer.GetProperty("Data").EnumerateArray().Last();
        Assert.Equal("Bushy Park Survey", survey.DisplayName);
        Assert.Equal((int)EventSurveyDogs.Yes, kept.GetProperty("Dogs").GetInt32());
        Assert.Equal((int)EventSurveyLaps.Two, kept.GetProperty("Laps").GetInt32());
        // Toilets was never set on the view model and is expected to arrive as Unselected.
        Assert.Equal((int)EventSurveyToilets.Unselected, kept.GetProperty("Toilets").GetInt32());
        Assert.Equal("Bushy Park", course.DisplayName);
    }

    /// <summary>
    /// Runs the job with Jane Smith the active runner and Tom Brown saved, then puts the saved
    /// runners and the session back.
    /// </summary>
    private async Task AsJaneWithTomSaved(Func<Task> job)
    {
        var users = app.Container.GetInstance<IValsanoUserManager>();
        // The barcodes already saved are recorded first, so the cleanup below removes only the
        // runners this helper added.
        var saved = users.Users.Select(x => x.Barcode).ToList();
        var before = users.ActiveUser;
        users.AddUser("Tom Brown", "100002", true);
        users.AddUser("Jane Smith", "100001", true);
        try
        {
            await job();
        }
        finally
        {
            // Me, on top again, reloads for the active runner: it must be done before the runners change.
            await AppFixture.Until(() => app.TopPage.BindingContext is MeViewModel { IsLoading: false });
            // Except drops any barcode that was already saved before the job, so a runner the user
            // had beforehand is not removed.
            foreach (var barcode in new[] { "100001", "100002" }.Except(saved))
            {
                users.RemoveUser(barcode);
            }
            if (before != null)
            {
                // Adding the earlier active runner again is what makes them active again.
                users.AddUser(before.Name, before.Barcode, true);
            }
            // Clears any session a job started, such as the one opened on the course page.
            app.Container.GetInstance<IValsanoSessionManager>().ClearSession();
        }
    }

    private async Task<ValsanoLocation> Bushy()
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();
        // Locations are loaded on every call, so GetLocation works even when no earlier step has
        // loaded them.
        await locations.LoadLocations();
        return locations.GetLocation("bushy");
    }

    /// <summary>
    /// Opens a screen as its caller does and gives its view model once it is on top and ready.
    /// </summary>
    private async Task<T> Open<T>(Func<Task> open, Func<T, bool> ready)
    {
        // The navigation is awaited first; OnTop then waits until a T is on top and passes the
        // ready check.
        await open();
        return await app.OnTop(ready);
    }
}
