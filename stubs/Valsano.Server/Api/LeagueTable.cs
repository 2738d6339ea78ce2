// The servers' stand-in: a league's standings, computed from its players' runs and volunteering
// in each game week. A game week runs from Sunday to Saturday and is scored once its Saturday has
// passed. A week scores the player's best age grade that week, rounded (or 50 points for a week
// of volunteering without a run); positions rank the total points, equal totals sharing a place.

using Valsano.Server.Store;

namespace Valsano.Server.Api;

public static class LeagueTable
{
    public const int VolunteerPoints = 50;

    public static League Standings(LeagueRecord league, DataStore store)
    {
        var start = league.StartDate.Date;
        var weeksScored = Enumerable.Range(1, league.TotalGameWeeks).Count(week => WeekEnd(start, week) < store.Today);
        var isComplete = weeksScored == league.TotalGameWeeks;

        var scores = league.Players
            .Select(player => (Player: player, Weeks: Enumerable.Range(1, weeksScored).Select(week => Week(store, player.Barcode, start, week)).ToList()))
            .ToList();
        var totals = scores.Select(x => x.Weeks.Sum(w => w.Points)).ToList();
        var previousTotals = scores.Select(x => x.Weeks.Take(weeksScored - 1).Sum(w => w.Points)).ToList();

        var players = scores.Select((score, i) =>
        {
            var last = score.Weeks.LastOrDefault();
            return new LeaguePlayer
            {
                Id = score.Player.Barcode,
                UserId = score.Player.UserId,
                Name = score.Player.Name,
                JoinDate = score.Player.JoinDate,
                TotalPoints = totals[i],
                Points = last.Points,
                AgeGrade = last.AgeGrade,
                Runs = score.Weeks.Sum(x => x.Runs),
                Volunteers = score.Weeks.Sum(x => x.Volunteers),
                Position = weeksScored == 0 ? 0 : 1 + totals.Count(x => x > totals[i]),
                PreviousPosition = weeksScored <= 1 ? 0 : 1 + previousTotals.Count(x => x > previousTotals[i])
            };
        }).ToList();

        return new League
        {
            Id = league.Id,
            Name = league.Name,
            Description = league.Description,
            CreatedBy = league.CreatedBy,
            GameWeek = weeksScored,
            TotalGameWeeks = league.TotalGameWeeks,
            IsComplete = isComplete,
            TotalPlayers = league.Players.Count,
            IsPublic = league.IsPublic,
            Players = players.OrderBy(x => x.Position).ThenBy(x => x.Name).ToList(),
            StartDate = start,
            LastRefreshDate = weeksScored == 0 ? DateTime.MinValue : WeekEnd(start, weeksScored).AddDays(1),
            NextRefreshDate = isComplete ? DateTime.MinValue : WeekEnd(start, weeksScored + 1).AddDays(1),
            LastUpdateDate = league.LastUpdateDate
        };
    }

    /// <summary>The day after the league's last game week.</summary>
    public static DateTime EndDate(LeagueRecord league) => WeekEnd(league.StartDate.Date, league.TotalGameWeeks).AddDays(1);

    private static DateTime WeekEnd(DateTime start, int week) => start.AddDays(7 * week - 1);

    private static (int Points, float AgeGrade, int Runs, int Volunteers) Week(DataStore store, string barcode, DateTime start, int week)
    {
        var from = start.AddDays(7 * (week - 1));
        var to = WeekEnd(start, week);
        var runs = store.FinishesOf(barcode).Where(x => x.Date >= from && x.Date <= to).ToList();
        var volunteers = store.VolunteeringOf(barcode).Count(x => x.Date >= from && x.Date <= to);

        if (runs.Any())
        {
            var best = runs.Max(x => x.AgeGrade);
            return ((int)Math.Round(best, MidpointRounding.AwayFromZero), best, runs.Count, volunteers);
        }

        return (volunteers > 0 ? VolunteerPoints : 0, 0, 0, volunteers);
    }
}
