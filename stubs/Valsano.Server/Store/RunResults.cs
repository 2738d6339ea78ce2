// The servers' stand-in: the results of a run, computed from the runners' runs when the store
// loads: positions by time, gender positions, age grades, first-timer and PB flags, and each
// finisher's best time and totals up to that run.

namespace Valsano.Server.Store;

public class RunResult
{
    public EventInfo Event { get; set; }
    public int RunNumber { get; set; }
    public DateTime Date { get; set; }
    public List<Finish> Finishers { get; set; } = new();
    public List<Volunteered> Volunteers { get; set; } = new();
}

public class Finish
{
    public Runner Runner { get; set; }
    public RunResult Run { get; set; }
    public TimeSpan Time { get; set; }
    public int Position { get; set; }
    public int GenderPosition { get; set; }
    public float AgeGrade { get; set; }
    /// <summary>The runner's first run at this event.</summary>
    public bool IsFirstTimer { get; set; }
    /// <summary>Faster than each of the runner's earlier runs at this event.</summary>
    public bool IsPB { get; set; }
    public bool IsAssisted { get; set; }
    /// <summary>The runner's best time at this event, up to and including this run.</summary>
    public TimeSpan BestTime { get; set; }
    /// <summary>The runner's runs up to and including this one.</summary>
    public int TotalRuns { get; set; }
    /// <summary>The runner's volunteering up to this run's date.</summary>
    public int TotalVolunteers { get; set; }

    public EventInfo Event => Run.Event;
    public DateTime Date => Run.Date;
}

public class Volunteered
{
    public Runner Runner { get; set; }
    public EventInfo Event { get; set; }
    public int RunNumber { get; set; }
    public DateTime Date { get; set; }
    public Role Role { get; set; }
}

public static class Times
{
    /// <summary>Reads m:ss or h:mm:ss.</summary>
    public static TimeSpan Parse(string text)
    {
        var parts = text.Split(':').Select(int.Parse).ToArray();
        return parts.Length == 3
            ? new TimeSpan(parts[0], parts[1], parts[2])
            : new TimeSpan(0, parts[0], parts[1]);
    }

    /// <summary>Writes m:ss, or h:mm:ss from an hour, as the website shows times.</summary>
    public static string Format(TimeSpan time)
    {
        return time.TotalHours >= 1
            ? $"{(int)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}"
            : $"{time.Minutes}:{time.Seconds:00}";
    }
}
