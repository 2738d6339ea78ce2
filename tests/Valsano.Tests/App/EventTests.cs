/*
 * Checks the runner's event screen, the results of a single run, the event history, cancellations,
 * and the summary, recent-activity and line-chart view models. Screen tests navigate with
 * INavigator and read the page on top of the flyout's detail stack through Current. They may tap a
 * drawn element via Display.Draw, then go back. Calculation tests skip navigation: they build a
 * runner with RunnerBuilder, set it on a view model from the container, activate it with
 * ScreenExtensions.TryActivateAsync and check the derived values. Results opens a results screen
 * and waits until its run has loaded.
 */
using Caliburn.Micro;
using LiveChartsCore.SkiaSharpView;
using Microsoft.Maui.Controls;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Host;
using Valsano.Tests.TestSupport;
using Valsano.ViewModels;
using Valsano.Views;

namespace Valsano.Tests.App;

[Collection("App")]
public class EventTests(AppFixture app)
{
    private INavigator Navigator => app.Container.GetInstance<INavigator>();

    /// <summary>
    /// Casts the window's page to a FlyoutPage whose Detail is a NavigationPage. Any other shape
    /// throws InvalidCastException.
    /// </summary>
    private Page Current => ((NavigationPage)((FlyoutPage)app.Window.Page).Detail).CurrentPage;

    [Fact]
    public async Task AnEventShowsItsSummaryAndActivitiesAndATappedChartOpensFullSize()
    {
        var runner = (await app.Container.GetInstance<IFeedManager>().GetValsanoner("100001")).Data;
        await Navigator.NavigateToEvent(runner, "Bushy Park");
        var page = Assert.IsType<EventView>(Current);
        // The first tab of EventView carries the summary view model.
        Assert.Equal("Total runs 53", Assert.IsType<EventSummaryViewModel>(page.Children[0].BindingContext).TotalRuns);

        // Draws the window, finds the element labelled "chart 2025 Min" and taps it. The tap opens
        // the full-size candlestick chart, which the next line waits for.
        await Display.Draw(app.Window).Find("chart 2025 Min").Tap();
        await AppFixture.Until(() => Current is CandlestickChartView);
        var chart = Assert.IsType<CandlestickChartViewModel>(Current.BindingContext);
        await Navigator.GoBack();
        // Switches to the second tab, whose content view holds the recent-activity view model.
        page.CurrentPage = page.Children[1];
        var recent = Assert.IsType<EventRecentViewModel>(Assert.IsType<EventRecentView>(((ContentPage)page.Children[1]).Content).BindingContext);
        await Navigator.GoBack();

        Assert.Equal("All Years", chart.DisplayName);
        Assert.Equal(new[] { "2025", "2026" }, chart.XAxes[0].Labels);
        Assert.Equal(72, recent.Activities.Count);
    }

    [Fact]
    public async Task TheResultsOfARunSortByAgeGradeAndASearchWithNoMatchShowsNoData()
    {
        var results = await Results(() => Navigator.NavigateToResults("bushy", 55));
        // The sort command opens a choice dialog, which Answer fills with "Age Grade".
        results.SortCommand.Execute(null);
        await app.Answer("Age Grade");
        var sorted = results.ValsanoResults.FilteredItems.Select(x => x.Name).ToList();
        results.SearchCommand.Execute(null);
        results.SearchQuery = "zzz";
        // NoData is read right after the query is set, so the filtering must happen inside the
        // setter.
        var noMatch = results.NoData;
        // The lower-case query still finds "Jane Smith", as the last assertion checks.
        results.SearchQuery = "jane";
        await Navigator.GoBack();

        Assert.Equal("5 Runners & 1 Volunteers", results.Summary);
        // Priya Patel marshalled at #55; her row has no age grade, so it sorts last.
        Assert.Equal(new[] { "Sophie Taylor", "Tom Brown", "Jane Smith", "Harry Green", "Oliver Jones", "Priya Patel" }, sorted);
        // Reads Items rather than FilteredItems, so the check covers the volunteer row, which
        // shows "-" and "Volunteer".
        Assert.Equal(("-", "Volunteer"), (results.ValsanoResults.Items[^1].FormattedPosition, results.ValsanoResults.Items[^1].FormattedTime));
        Assert.True(noMatch);
        Assert.Equal("Jane Smith", Assert.Single(results.ValsanoResults.FilteredItems).Name);
    }

    [Fact]
    public async Task TheOverviewOfARunCountsItsFinishersAndVolunteers()
    {
        // At #77 Jane, Tom, Priya and James ran, and Tom scanned barcodes too.
        var results = await Results(() => Navigator.NavigateToResults("bushy", 77));
        await results.NavigateToEventOverview();
        var overview = Assert.IsType<EventOverviewViewModel>(Current.BindingContext);
        await Navigator.GoBack();
        await Navigator.GoBack();

        Assert.Equal("Event 77 | 28 November 2026\n4 Runners & 1 Volunteers", overview.EventDetails);
        // The three slice values fit three people who only ran, none who only volunteered, and
        // Tom, who did both.
        Assert.Equal(new[] { 3, 0, 1 }, overview.RunnersToVolunteersSeries.Select(x => ((PieSeries<int>)x).Values!.Single()));
        Assert.Equal(new[] { 2, 2, 0 }, overview.GenderSeries.Select(x => ((PieSeries<int>)x).Values!.Single()));
    }

    [Fact]
    public async Task TheEventHistoryPicksAnotherRunOfTheLatestResults()
    {
        var locations = app.Container.GetInstance<IValsanoLocationManager>();
        var results = await Results(() => Navigator.NavigateToResults(locations.GetLocation("richmond")));
        // Read before picking, while the newest run is still shown.
        var latest = results.EventNumber;
        await results.SelectDate();
        var history = Assert.IsType<EventHistoryViewModel>(Current.BindingContext);
        // Index 0 is the newest run, so index 1 is the run before it.
        var picked = history.SelectedEventHistory = history.EventHistory[1];
        await history.EventHistorySelected();
        // Picking reloads the results, so this waits until loading stops with the picked run's
        // number.
        await AppFixture.Until(() => !results.IsLoading && results.EventNumber == $"Event {picked.RunNumber}");
        await Navigator.GoBack();

        Assert.Equal($"Event {history.EventHistory[0].RunNumber}", latest);
        Assert.Equal($"Event {picked.RunNumber}", results.EventNumber);
        Assert.Equal(picked.FormattedDate, results.DateText);
    }

    [Fact]
    public async Task CancellationsListTheEventsComingOnesOrSayThereAreNone()
    {
        // Locations are loaded before navigating to the cancellations screens.
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        await Navigator.NavigateToCancellations("richmond", "Richmond Park");
        var richmond = Assert.IsType<CancellationsViewModel>(Current.BindingContext);
        await Navigator.GoBack();
        await Navigator.NavigateToCancellations("bushy", "Bushy Park");
        var bushy = Assert.IsType<CancellationsViewModel>(Current.BindingContext);
        await Navigator.GoBack();

        Assert.Equal(new[] { "Park in use for the Richmond Half Marathon", "Not holding a special event" }, richmond.Cancellations.Select(x => x.FormattedReason));
        Assert.True(bushy.NoCancellations);
    }

    [Fact]
    public async Task TheEventSummaryTakesTheEventsRunsNewestFirst()
    {
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2025-06-07", "25:00", position: 2)
            .Run("bushy", "Bushy Park", "2026-01-03", "24:00", position: 2)
            .Run("cardiff", "Cardiff", "2026-01-10", "20:00", position: 1)
            .Run("bushy", "Bushy Park", "2026-02-07", "26:00", position: 3)
            .Run("bushy", "Bushy Park", "2026-03-07", "24:30", position: 4)
            .Volunteer("bushy", "Bushy Park", "2026-02-07")
            .Volunteer("bushy", "Bushy Park", "2026-02-14")
            .Build();
        var screen = app.Container.GetInstance<EventViewModel>();
        // The Cardiff run belongs to another event and is left out of every figure below.
        screen.Valsanoner = runner;
        screen.ShortName = "Bushy Park";
        await ScreenExtensions.TryActivateAsync(screen);
        // The first item of the event view model is the summary.
        var summary = (EventSummaryViewModel)screen.Items[0];

        // Positions 2, 2, 3 and 4 average 2.75, rounded to 3rd; one day has both a run and a volunteering.
        Assert.Equal("Average finish position 3rd", summary.AverageFinishPosition);
        Assert.Equal("Volunteer ratio 50%", summary.VolunteerRatio);
        Assert.Equal("Total days attendance 5", summary.TotalDaysAttendance);
        // The newest run, 24:30: one run quicker and itself counted as half, 100 - 1.5 / 4 * 100.
        Assert.Equal(62.5, summary.MostRecentPercentileOverall);
        // The labels are in day/month/year order, oldest first, and the Cardiff run is left out.
        Assert.Equal(new[] { "07/06/25", "03/01/26", "07/02/26", "07/03/26" }, summary.TimeChartConfig.Items.Select(x => x.XLabel));
        var year = summary.AnnualCandlestickChartConfig.Items.Last();
        // The 2026 runs are 24:00, 26:00 and 24:30, which are 1440, 1560 and 1470 seconds, so the
        // year's minimum is 1440 and its maximum is 1560.
        Assert.Equal(("2026", 1440d, 1560d), (year.XLabel, year.Min, year.Max));
    }

    [Fact]
    public async Task EventActivitiesSortOnlyOnceFilteredAndKeepTheWholeCount()
    {
        var recent = app.Container.GetInstance<EventRecentViewModel>();
        var runner = new RunnerBuilder()
            .Run("bushy", "Bushy Park", "2026-01-03", "24:00")
            .Run("bushy", "Bushy Park", "2026-01-10", "25:00")
            .Run("bushy", "Bushy Park", "2026-01-17", "23:00")
            .Volunteer("bushy", "Bushy Park", "2026-01-24")
            .Build();
        recent.Valsanos = runner.AllValsanos;
        recent.Volunteers = runner.VolunteerSummariesDetailed;
        await ScreenExtensions.TryActivateAsync(recent);

        // Sorting before any filter is set shows an alert, answered with Ok, and nothing is
        // sorted.
        var sorting = recent.SortBy();
        await app.Answer("Ok");
        await sorting;
        var filtering = recent.FilterBy();
        // Filtering to "Valsanos" keeps the three runs and drops the volunteering.
        await app.Answer("Valsanos");
        await filtering;
        sorting = recent.SortBy();
        await app.Answer("Time");
        await sorting;

        // The time sort puts the quickest run first.
        Assert.Equal(new[] { "23m 00s", "24m 00s", "25m 00s" }, recent.Activities.Select(x => x.FormattedTime));
        // The total still counts the volunteering that the filter hides.
        Assert.Equal(4, recent.TotalActivities);
    }

    [Fact]
    public async Task AFullSizeLineChartAddsTheAverageOfEachPointAndTheFourBeforeIt()
    {
        var chart = app.Container.GetInstance<LineChartViewModel>();
        chart.Title = "All Times";
        // The chart gets six points valued 10, 20, … 60.
        chart.ChartItems = Enumerable.Range(1, 6).Select(x => new LineChartItem { Value = x * 10, XLabel = x.ToString() }).ToList();
        await ScreenExtensions.TryActivateAsync(chart);
        await ScreenExtensions.TryDeactivateAsync(chart, true);

        // Each point averages itself and up to four points before it. The first point is 10, then
        // (10+20)/2 = 15, and so on up to the sixth point, (20+30+40+50+60)/5 = 40.
        Assert.Equal(new[] { 10d, 15, 20, 25, 30, 40 }, ((LineSeries<double>)chart.Series[1]).Values!);
    }

    /// <summary>
    /// The results screen on top, once its run is loaded.
    /// </summary>
    private async Task<ResultsViewModel> Results(Func<Task> open)
    {
        await app.Container.GetInstance<IValsanoLocationManager>().LoadLocations();
        await open();
        var results = Assert.IsType<ResultsViewModel>(Current.BindingContext);
        // An empty EventNumber means the run has not loaded yet.
        await AppFixture.Until(() => !results.IsLoading && results.EventNumber != string.Empty);
        return results;
    }
}
