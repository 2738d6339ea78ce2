/*
 * Checks that a runner's statistics reach the profile summary and that the statistic screens build
 * their lists. The first test loads a profile through the shared container, selects a statistic
 * and finds the pushed page under the window's flyout and navigation pages. The others set a
 * screen's inputs and then activate it with ScreenExtensions.TryActivateAsync. Any page pushed is
 * popped before the assertions run, so later tests in the App collection start from the same
 * navigation stack.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Tests.App;

/// <summary>
/// Classes in the App collection share one AppFixture, so its container, window and navigation
/// state carry over between tests, and those tests do not run in parallel.
/// </summary>
[Collection("App")]
public class StatisticsTests(AppFixture app)
{
    [Fact]
    public async Task TheProfileSummaryShowsTheRunnersStatisticsAndATapOpensItsScreen()
    {
        var profile = app.Container.GetInstance<ProfileViewModel>();
        profile.Name = "Tom Brown";
        profile.Barcode = "100002";
        var summary = Assert.IsType<ProfileSummaryViewModel>(profile.Items[0]);
        summary.Open();
        await profile.LoadProfile(false);
        summary.Close();

        // ToDictionary throws on a repeated name, so this also requires the statistic names to be
        // unique.
        var figures = summary.Statistics.ToDictionary(x => x.Name, x => x.Value);
        Assert.Equal("18m 47s @ Bushy Park", figures["PB"]);
        Assert.Equal("4", figures["V Index"]);
        Assert.Equal("13", figures["Wilson Index"]);

        await summary.StatisticSelected(summary.Statistics.Single(x => x.Name == "V Index"));
        var page = Assert.IsType<IndexChallengeView>(((NavigationPage)((FlyoutPage)app.Window.Page).Detail).CurrentPage);
        var screen = Assert.IsType<IndexChallengeViewModel>(page.BindingContext);
        // Going back before asserting means a failed assertion below still leaves the stack as it
        // was for the next test in the collection.
        await app.Container.GetInstance<INavigator>().GoBack(false);

        Assert.Equal("Your V Index is 4", screen.Description);
        Assert.Equal(7, screen.Items.Count);
    }

    [Fact]
    public async Task AVIndexCountsTheTopRolesAndTellsTheOthersHowFarTheyAre()
    {
        var runner = new ValsanonerDetailed();
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Marshal", Times = 3 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Timekeeper", Times = 2 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Scanner", Times = 1 });
        runner.VolunteerSummaries.Add(new ValsanonerVolunteerSummary { Role = "Timekeeper", Times = 3 });
        var screen = app.Container.GetInstance<IndexChallengeViewModel>();
        screen.Index = 2;
        screen.Valsanoner = runner;
        screen.IndexType = IndexChallengeViewModel.VIndex;

        // Index, Valsanoner and IndexType are all set before activation, which is when the test
        // expects Items to be filled.
        await ScreenExtensions.TryActivateAsync(screen);

        // A role's summaries add up; the first Index roles count, the others need Index - Total + 1.
        Assert.Equal(new[] { "Timekeeper", "Marshal", "Scanner" }, screen.Items.Select(x => x.Name));
        // The totals are Timekeeper 2 + 3 = 5, Marshal 3 and Scanner 1. With Index 2 the first two
        // get -1, and Scanner needs 2 - 1 + 1 = 2, shown as (-2).
        Assert.Equal(new[] { -1, -1, 2 }, screen.Items.Select(x => x.Difference));
        Assert.Equal("(-2)", screen.Items[2].FormattedDifference);
    }

    [Fact]
    public async Task AgeGradePBsKeepOnlyTheRunsThatBeatEveryEarlierGrade()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06")
            .Run("bushy", "Bushy Park", "2024-01-13")
            .Run("bushy", "Bushy Park", "2024-01-20")
            .Run("bushy", "Bushy Park", "2024-01-27")
            .Build();
        // Newest first: 60, 58, 60 and 65 in date order; an equal grade is no new PB.
        var grades = new[] { 65f, 60f, 58f, 60f };
        for (var i = 0; i < grades.Length; i++)
        {
            runner.AllValsanos[i].AgeGrade = grades[i];
        }
        var screen = new AgeGradeViewModel { Valsanoner = runner };

        await ScreenExtensions.TryActivateAsync(screen);

        // In date order the grades are 60, 58, 60, 65. 06/01 sets the first PB, 58 and the equal
        // 60 do not beat it, and 65 on 27/01 does; the PBs are listed newest first.
        Assert.Equal(new[] { "27/01/2024", "06/01/2024" }, screen.PBs.Select(x => x.Date.ToString("dd/MM/yyyy")));
        screen.SelectedTabIndex = 1;
        screen.TabSelectedCommand.Execute(null);
        Assert.True(screen.NoPBs);
    }

    [Fact]
    public async Task FinishPositionsListEveryPositionUpToTheWorstAndHideTheGaps()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2024-01-06", position: 2)
            .Run("bushy", "Bushy Park", "2024-01-13", position: 5)
            .Build();
        var screen = new FinishPositionsViewModel { Valsanos = runner.AllValsanos.ToList(), PropertySelector = x => x.OverallPosition };

        await ScreenExtensions.TryActivateAsync(screen);

        // The worst position is 5, so positions 1 to 5 are listed and only 2 and 5, which were
        // run, are visible. Entry 4 is position 5, run on 13/01.
        Assert.Equal(new[] { false, true, false, false, true }, screen.FinishPositions.Select(x => x.IsVisible));
        Assert.Equal("Bushy Park\n(13/01/2024)", screen.FinishPositions[4].Meta);
    }
}
