// The servers' stand-in: its store. Loads the seed files in data/ at start, computes every run's
// results from the runners' runs, and keeps what the app writes (users, reviews and likes,
// leagues, challenges, planners, surveys, reports, sign-ins) in memory for the run. Code that
// touches the written collections locks the store first.

using System.Text.Json;

namespace Valsano.Server.Store;

public class DataStore
{
    private static readonly JsonSerializerOptions SeedJson = new() { PropertyNameCaseInsensitive = true };

    public DataStore(string dataFolder)
    {
        DataFolder = dataFolder;
        // The data's time for If-Modified-Since, to the second as HTTP dates are.
        var now = DateTime.UtcNow;
        DataTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc);

        Countries = Load<List<Country>>("countries.json");
        Events = Load<List<EventInfo>>("events.json").ToDictionary(x => x.Id);
        Cancellations = Load<List<Cancellation>>("cancellations.json");
        Clubs = Load<List<Club>>("clubs.json").ToDictionary(x => x.Id);
        Roles = Load<List<Role>>("roles.json");
        Runners = Load<List<Runner>>("runners.json").ToDictionary(x => x.Barcode);
        News = Load<List<NewsEntry>>("news.json");
        Supporters = Load<List<Supporter>>("supporters.json");
        Users = Load<List<UserRecord>>("users.json").ToDictionary(x => x.Id);
        Accounts = Load<List<Account>>("accounts.json");
        Reviews = Load<List<ReviewRecord>>("reviews.json");
        Leagues = Load<List<LeagueRecord>>("leagues.json").ToDictionary(x => x.Id);
        Challenges = Load<List<ChallengeRecord>>("challenges.json").ToDictionary(x => x.Id);

        foreach (var league in Leagues.Values)
        {
            league.LastUpdateDate = league.Players.Select(x => x.JoinDate).DefaultIfEmpty(league.StartDate).Max();
        }

        Schedules = Events.Values.ToDictionary(x => x.Id, x => new EventSchedule(x, Cancellations));
        ComputeResults();
    }

    public string DataFolder { get; }

    /// <summary>When the data was loaded; the static files are not modified after it.</summary>
    public DateTime DataTime { get; }

    // Seed data, read only.
    public List<Country> Countries { get; }
    public Dictionary<int, EventInfo> Events { get; }
    public List<Cancellation> Cancellations { get; }
    public Dictionary<string, Club> Clubs { get; }
    public List<Role> Roles { get; }
    public Dictionary<string, Runner> Runners { get; }
    public List<NewsEntry> News { get; }
    public List<Supporter> Supporters { get; }
    public Dictionary<int, EventSchedule> Schedules { get; }

    // Computed from the seed data at load.
    public Dictionary<int, List<RunResult>> ResultsByEvent { get; } = new();
    public Dictionary<string, List<Finish>> FinishesByRunner { get; } = new();
    public Dictionary<string, List<Volunteered>> VolunteeringByRunner { get; } = new();
    /// <summary>Volunteers rostered for runs after each event's last run.</summary>
    public List<Volunteered> Roster { get; } = new();

    // Seeded, then written by the app during the run (lock the store to touch these).
    public Dictionary<string, UserRecord> Users { get; }
    public List<Account> Accounts { get; }
    public Dictionary<string, string> RefreshTokens { get; } = new();
    public List<ReviewRecord> Reviews { get; }
    public Dictionary<string, LeagueRecord> Leagues { get; }
    public Dictionary<string, ChallengeRecord> Challenges { get; }
    public Dictionary<string, PlannerRecord> Planners { get; } = new();
    public List<SurveyRecord> Surveys { get; } = new();
    public List<ReportRecord> Reports { get; } = new();

    /// <summary>Today, for the leagues' game weeks and the run held today: VALSANO_SERVER_TODAY (yyyy-MM-dd) pins it.</summary>
    public DateTime Today
    {
        get
        {
            var setting = Environment.GetEnvironmentVariable("VALSANO_SERVER_TODAY");
            return DateTime.TryParse(setting, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var today)
                ? today.Date
                : DateTime.UtcNow.Date;
        }
    }

    public EventInfo FindEvent(string name) => Events.Values.FirstOrDefault(x => x.Name == name);

    public Country CountryOf(EventInfo evt) => Countries.FirstOrDefault(x => x.Id == evt.CountryCode);

    public string ClubName(Runner runner) =>
        runner.ClubId != null && Clubs.TryGetValue(runner.ClubId, out var club) ? club.Name : string.Empty;

    public RunResult Result(int eventId, int runNumber)
    {
        return ResultsByEvent.TryGetValue(eventId, out var results) && runNumber >= 1 && runNumber <= results.Count
            ? results[runNumber - 1]
            : null;
    }

    public List<Finish> FinishesOf(string barcode) =>
        FinishesByRunner.TryGetValue(barcode, out var finishes) ? finishes : new List<Finish>();

    public List<Volunteered> VolunteeringOf(string barcode) =>
        VolunteeringByRunner.TryGetValue(barcode, out var volunteering) ? volunteering : new List<Volunteered>();

    public string ReadDataFile(string relativePath)
    {
        var path = Path.GetFullPath(Path.Combine(DataFolder, relativePath));
        return path.StartsWith(Path.GetFullPath(DataFolder)) && File.Exists(path) ? File.ReadAllText(path) : null;
    }

    private T Load<T>(string file)
    {
        return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataFolder, file)), SeedJson);
    }

    /// <summary>
    /// Builds each held run's results from the runners' runs and volunteering: finishers ordered by
    /// time (then barcode), positions overall and by gender, and each finisher's flags, best time
    /// and totals as they stood at that run.
    /// </summary>
    private void ComputeResults()
    {
        foreach (var evt in Events.Values)
        {
            var schedule = Schedules[evt.Id];
            ResultsByEvent[evt.Id] = schedule.HeldDates
                .Select((date, index) => new RunResult { Event = evt, RunNumber = index + 1, Date = date })
                .ToList();
        }

        foreach (var runner in Runners.Values)
        {
            var volunteering = new List<Volunteered>();
            foreach (var entry in runner.Volunteering)
            {
                var evt = Events[entry.Event];
                var item = new Volunteered
                {
                    Runner = runner,
                    Event = evt,
                    RunNumber = entry.Run,
                    Date = Schedules[evt.Id].DateOf(entry.Run),
                    Role = Roles.FirstOrDefault(x => x.Name == entry.Role) ?? new Role { Id = 0, Name = entry.Role }
                };

                if (Schedules[evt.Id].IsHeld(entry.Run))
                {
                    volunteering.Add(item);
                    Result(evt.Id, entry.Run).Volunteers.Add(item);
                }
                else
                {
                    Roster.Add(item);
                }
            }

            VolunteeringByRunner[runner.Barcode] = volunteering.OrderBy(x => x.Date).ToList();

            var finishes = new List<Finish>();
            foreach (var entry in runner.Runs)
            {
                var run = Result(entry.Event, entry.Run) ?? TodaysRun(entry.Event, entry.Run);
                if (run == null)
                {
                    Console.Error.WriteLine($"Valsano.Server: {runner.Barcode} has a run at event {entry.Event} #{entry.Run}, which was not held; left out.");
                    continue;
                }

                var finish = new Finish
                {
                    Runner = runner,
                    Run = run,
                    Time = Times.Parse(entry.Time),
                    IsAssisted = entry.Assisted
                };
                finish.AgeGrade = AgeGrade.Of(finish.Time, runner.Gender, runner.AgeCategory, run.Event.IsJunior);
                finishes.Add(finish);
                run.Finishers.Add(finish);
            }

            // Flags and totals, walking the runner's runs from the oldest.
            finishes = finishes.OrderBy(x => x.Date).ToList();
            var bestAtEvent = new Dictionary<int, TimeSpan>();
            for (var i = 0; i < finishes.Count; i++)
            {
                var finish = finishes[i];
                if (bestAtEvent.TryGetValue(finish.Event.Id, out var best))
                {
                    finish.IsPB = finish.Time < best;
                    bestAtEvent[finish.Event.Id] = finish.IsPB ? finish.Time : best;
                }
                else
                {
                    finish.IsFirstTimer = true;
                    bestAtEvent[finish.Event.Id] = finish.Time;
                }

                finish.BestTime = bestAtEvent[finish.Event.Id];
                finish.TotalRuns = i + 1;
                finish.TotalVolunteers = volunteering.Count(x => x.Date <= finish.Date);
            }

            FinishesByRunner[runner.Barcode] = finishes;
        }

        foreach (var run in ResultsByEvent.Values.SelectMany(x => x))
        {
            run.Finishers = run.Finishers.OrderBy(x => x.Time).ThenBy(x => x.Runner.Barcode).ToList();
            for (var i = 0; i < run.Finishers.Count; i++)
            {
                run.Finishers[i].Position = i + 1;
                run.Finishers[i].GenderPosition = run.Finishers.Take(i + 1).Count(x => x.Runner.Gender == run.Finishers[i].Runner.Gender);
            }
        }
    }

    /// <summary>
    /// The run after the event's last one is held today once a runner has finished it, so that its
    /// results are in on the day the app is tried.
    /// </summary>
    private RunResult TodaysRun(int eventId, int runNumber)
    {
        var runs = ResultsByEvent[eventId];
        if (runNumber != runs.Count + 1)
        {
            return null;
        }

        runs.Add(new RunResult { Event = Events[eventId], RunNumber = runNumber, Date = Today });
        return runs[^1];
    }
}
