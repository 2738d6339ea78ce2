/*
 * Checks the result, volunteer and run-congratulation summary screens. Some tests open a screen
 * through INavigator, wait with app.OnTop until it is on top and its predicate holds, go back, and
 * then assert. The rest build a view model and activate it directly; Loaded loads locations,
 * applies the settings, activates, and then loads results, in that order. The Me test changes the
 * active user, session and last congratulations date held by the shared fixture, and puts them
 * back in a finally block.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Data;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;

namespace Valsano.Tests.App;

[Collection("App")]
public class SummaryTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    [Fact]
    public async Task TheResultSummaryOpensOnARunAndRanksTheRunnerInItsResults()
    {
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        await Navigator.NavigateToResultSummary("bushy", 79, "12 December 2026", "100001", null);
        // The !x.IsLoading predicate keeps the assertions from reading the summary before its
        // results have loaded.
        var summary = await app.OnTop<ResultSummaryViewModel>(x => !x.IsLoading);
        await Navigator.GoBack();

        Assert.Equal("12 December 2026", summary.DisplayName);
        Assert.Equal("Jane Smith", summary.AtheleteName);
        Assert.Equal("Bushy Park #79", summary.EventNameAndRunNumber);
        // 24m 25s against the earlier 23m 15s best gives the +1m 10s gap checked next.
        Assert.Equal("Time 24m 25s", summary.Time);
        // Her best at Bushy Park before #79 is 23:15.
        Assert.Equal("Gap to pb +1m 10s", summary.GapToPB);
        Assert.Equal("Overall position 2 of 2", summary.Position);
    }

    [Fact]
    public async Task ARunWithoutTheRunnersBarcodeShowsNoResults()
    {
        // Barcode 100008 is expected to be absent from run 79, which leaves no data and no athlete
        // name.
        var summary = await Loaded(x => { x.Name = "bushy"; x.RunNumber = 79; x.Barcode = "100008"; });

        Assert.True(summary.NoData);
        Assert.Null(summary.AtheleteName);
    }

    [Fact]
    public async Task HeldResultsRankTheRunnerByGenderAgeGroupAgeGradeAndTimePercentile()
    {
        var summary = await Loaded(x =>
        {
            x.Name = "bushy";
            x.Barcode = "2";
            x.Results = new List<ValsanoResult>
            {
                Result("1", "Male", "SM25-29", 18, 70),
                Result("2", "Female", "VW40-44", 20, 75),
                Result("3", "Female", "VW40-44", 19, 72),
                Result("4", "Female", "SW30-34", 20, 60)
            };
        });

        // A gender position of 0 is ranked by time among the same gender; equal times keep their order.
        Assert.Equal("Gender position 2 of 3", summary.GenderPosition);
        // The females ran 19 (barcode 3), 20 (barcode 2) and 20 (barcode 4) minutes, which places
        // barcode 2 second. In VW40-44 only barcode 3 is faster, and barcode 2's 75 is the highest
        // age grade of the four.
        Assert.Equal("Age group position 2 of 2", summary.AgeGroupPosition);
        Assert.Equal("Age grade position 1 of 4", summary.AgeGradePosition);
        // Two faster, and one of the two on the same time counted as beaten: 100 - 3 / 4 * 100.
        Assert.Equal(25, summary.TimeOverallPercentile);
    }

    [Fact]
    public async Task TheVolunteerSummaryOpensOnTheNewestVolunteering()
    {
        var runner = await app.Container.GetInstance<IFeedManager>().GetValsanoner("100001");
        // The volunteering is taken with First, which the test name treats as the newest.
        var volunteering = Event.FromVolunteer(runner.Data.VolunteerSummariesDetailed.First());
        await Navigator.NavigateToVolunteerSummary(runner.Data.Name, volunteering.Location, volunteering.RunNumber, volunteering.FormattedDate, volunteering.Role, volunteering.Achievements);
        var summary = await app.OnTop<VolunteerSummaryViewModel>(x => true);
        await Navigator.GoBack();

        Assert.Equal(volunteering.FormattedDate, summary.DisplayName);
        Assert.Equal("Jane Smith", summary.AtheleteName);
        Assert.Equal("Bushy Park #78", summary.EventNameAndRunNumber);
        Assert.Equal("Finish Tokens", summary.RoleName);
    }

    [Fact]
    public async Task MeCongratulatesOnARunToday()
    {
        var users = app.Container.GetInstance<IValsanoUserManager>();
        var prefs = app.Container.GetInstance<ISharedPrefs>();
        // The active user and last congratulations date are saved so the finally block can restore
        // the state that other tests in the collection rely on.
        var before = users.ActiveUser;
        var congratulated = prefs.GetLastRunCongratulationsDate();
        users.AddUser("Daniel Evans", "100008", true);
        try
        {
            await app.Container.GetInstance<MeViewModel>().LoadRecentResults();
            // Loading recent results for the user just added is expected to open the
            // congratulations screen on top.
            var congrats = await app.OnTop<RunCongratsViewModel>(x => true);
            await congrats.Close();
            // Me, on top again, reloads for the active user: it must be done before the user goes.
            await app.OnTop<MeViewModel>(x => !x.IsLoading);

            Assert.Equal("Great work on completing your 62nd valsano and your 55th at Wimbledon Common today", congrats.RunSummary);
            Assert.Equal("• You finished in 1st place out of 2 overall", congrats.OverallPosition);
            Assert.Equal("• Well done on a new PB at this event", congrats.PB);
            Assert.False(congrats.VolunteerSummaryVisible);
        }
        finally
        {
            // The added user is removed, any earlier active user is re-added, the session is
            // cleared and the saved date is restored, even when an assertion fails.
            users.RemoveUser("100008");
            if (before != null)
            {
                users.AddUser(before.Name, before.Barcode, true);
            }
            app.Container.GetInstance<IValsanoSessionManager>().ClearSession();
            prefs.SetLastRunCongratulationsDate(congratulated);
        }
    }

    [Fact]
    public async Task EqualTimeIsNoNewPbAndOrdinalsInTheTeensTakeTh()
    {
        // These are twelve weekly runs going back from today. Run i takes 21 minutes when i is
        // even, 22 when odd, and 20 when i is 5.
        var runner = new ValsanonerDetailed
        {
            AllValsanos = Enumerable.Range(0, 12)
                .Select(i => new ValsanonerRecentSummary { ShortName = "Bushy Park", EventType = EventType.Valsano, Date = DateTime.Today.AddDays(-7 * i), Time = TimeSpan.FromMinutes(i == 5 ? 20 : 21 + i % 2) })
                .ToList()
        };
        // Today's run now equals the 20 minute best from five weeks earlier, so it is no new PB.
        runner.AllValsanos[0].Time = TimeSpan.FromMinutes(20);
        var congrats = new RunCongratsViewModel(Navigator, new FixedSession(runner), app.Container.GetInstance<IValsanoLocationManager>()) { ShowForRuns = true };
        await ((IActivate)congrats).ActivateAsync();

        // 12 takes th, giving 12th, and all twelve runs are at Bushy Park.
        Assert.Equal("Great work on completing your 12th valsano and your 12th at Bushy Park today", congrats.RunSummary);
        Assert.Equal("• Your PB here remains at 20m 00s", congrats.PB);
    }

    private async Task<ResultSummaryViewModel> Loaded(Action<ResultSummaryViewModel> set)
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();
        await locations.LoadLocations();
        var summary = app.Container.GetInstance<ResultSummaryViewModel>();
        set(summary);
        await ((IActivate)summary).ActivateAsync();
        await summary.LoadResults();
        return summary;
    }

    /// <summary>
    /// Position is parsed from the barcode, so list order is finish order. No gender position is
    /// set, which leaves it at 0.
    /// </summary>
    private static ValsanoResult Result(string barcode, string gender, string ageCategory, int minutes, float ageGrade) => new()
    {
        Barcode = barcode, Name = "Runner " + barcode, Gender = gender, AgeCategory = ageCategory,
        Time = TimeSpan.FromMinutes(minutes), AgeGrade = ageGrade, Position = int.Parse(barcode), ResultType = ValsanoResultType.Athlete
    };
}
