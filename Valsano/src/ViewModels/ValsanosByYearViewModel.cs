/*
 * Builds a per-year summary of one runner's history and opens a map of a chosen year's events. On
 * activation, runs from Valsanoner.AllValsanos are folded into a dictionary keyed by year, then
 * the volunteer counts from ValsanoStatsCalculator are merged into the same dictionary, and the
 * result is published as Totals, newest first. When the view reports a selection,
 * SelectedTotalChanged takes the chosen year, clears the selection, turns that year's event names
 * into map locations through the location manager and navigates to a basic map.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Core.Util;
using Valsano.Models;
using PinIconType = Valsano.Common.PinIconType;

namespace Valsano.ViewModels
{
    /// <summary>
    /// Per-year summary of runs and volunteering. Valsanoner has to be set before activation.
    /// </summary>
    public class ValsanosByYearViewModel : Screen
    {
        private List<ValsanoTotal> _totals;
        private ValsanoTotal _selectedTotal;
        private readonly INavigator _navigator;
        private readonly IValsanoLocationManager _locationManager;

        public List<ValsanoTotal> Totals
        {
            get => _totals;
            set
            {
                _totals = value;
                NotifyOfPropertyChange(() => Totals);
            }
        }

        public ValsanoTotal SelectedTotal
        {
            get => _selectedTotal;
            set
            {
                _selectedTotal = value;
                NotifyOfPropertyChange(() => SelectedTotal);
            }
        }

        public ValsanonerDetailed Valsanoner { get; set; }

        public ValsanosByYearViewModel(INavigator navigator, IValsanoLocationManager locationManager)
        {
            _navigator = navigator;
            _locationManager = locationManager;
            DisplayName = "Yearly Totals";
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A new dictionary is built on each activation, so showing the screen again recomputes
            // the totals from the current Valsanoner data instead of adding to the earlier ones.
            var yearTotals = new Dictionary<int, ValsanoTotal>();

            // The first run in a year seeds its best values, so no sentinel minimum or maximum is
            // needed.
            foreach (var run in Valsanoner.AllValsanos)
            {
                if (!yearTotals.ContainsKey(run.Date.Year))
                {
                    yearTotals[run.Date.Year] = new ValsanoTotal
                    {
                        Year = run.Date.Year,
                        Runs = 1,
                        BestTime = run.Time,
                        BestAgeGrade = run.AgeGrade
                    };

                    continue;
                }

                // Worked example: two runs in one year at 25:00 and then 24:30 leave Runs at 2 and
                // BestTime at 24:30, while age grades of 55.1 and then 52.0 keep BestAgeGrade at
                // 55.1.
                yearTotals[run.Date.Year].Runs++;
                // A lower time is better and a higher age grade is better.
                if (run.Time < yearTotals[run.Date.Year].BestTime)
                {
                    yearTotals[run.Date.Year].BestTime = run.Time;
                }

                if (run.AgeGrade > yearTotals[run.Date.Year].BestAgeGrade)
                {
                    yearTotals[run.Date.Year].BestAgeGrade = run.AgeGrade;
                }
            }

            // Each tuple pairs a year (Item1) with a value (Item2) that is stored as Volunteers. A
            // year that already has runs has only its Volunteers set, and its run figures stay as
            // they are.
            var volunteerCredits = ValsanoStatsCalculator.CaculateVolunteerCreditsByYear(Valsanoner.VolunteerSummariesDetailed, x=> x.Item1);
            foreach (var volunteerCredit in volunteerCredits)
            {
                if (yearTotals.ContainsKey(volunteerCredit.Item1))
                {
                    yearTotals[volunteerCredit.Item1].Volunteers = volunteerCredit.Item2;
                }
                else
                {
                    // A year with volunteering but no runs gets a total whose Runs, BestTime and
                    // BestAgeGrade keep their default values.
                    yearTotals.Add(volunteerCredit.Item1, new ValsanoTotal
                    {
                        Year = volunteerCredit.Item1,
                        Volunteers = volunteerCredit.Item2
                    });
                }
            }

            // Newest year first.
            Totals = yearTotals.Values.OrderByDescending(x => x.Year).ToList();

            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Shows the distinct, available locations of runs and volunteering in the chosen year on a
        /// map.
        /// </summary>
        public async Task SelectedTotalChanged()
        {
            if (SelectedTotal == null)
            {
                return;
            }

            // The selection is copied and then cleared before any work is done, so choosing the
            // same year again raises a new change.
            var selected = SelectedTotal;
            SelectedTotal = null;

            // The year's runs and volunteer events are merged into one sequence. Grouping by Name
            // and taking each group's first name then yields each event name once, so no two pins
            // share a name.
            var locations = Valsanoner.AllValsanos
                .Where(x => x.Date.Year == selected.Year)
                .Select(x => Event.FromValsano(x))
                .Concat(
                    Valsanoner.VolunteerSummariesDetailed
                        .Where(x => x.Date.Year == selected.Year)
                        .Select(x => Event.FromVolunteer(x)))
                .GroupBy(x => x.Name)
                .Select(x => x.First().Name)
                .Where(x =>
                {
                    // Events with no known location or marked unavailable are dropped, so the
                    // later GetLocation call returns a location.
                    var location = _locationManager.GetLocation(x);
                    return location != null && !location.Unavailable;
                })
                .Select(x => new BasicMapLocation
                {
                    Icon = PinIconType.Visited,
                    Location = _locationManager.GetLocation(x)
                })
                .ToList();

            // If no location passes the filter, the map still opens, titled with the year, with an
            // empty location list.
            await _navigator.NavigateToBasicMap(new BasicMapNavigationArgs
            {
                DisplayName = selected.Year.ToString(),
                Locations = locations
            });
        }
    }
}
