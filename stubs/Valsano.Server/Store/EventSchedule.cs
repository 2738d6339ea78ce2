// The servers' stand-in: an event's run dates. Runs are weekly from the first run date (Saturdays,
// Sundays for junior events), a cancelled date is skipped and takes no run number, and run n is
// the n-th date held.

namespace Valsano.Server.Store;

public class EventSchedule
{
    private readonly EventInfo _event;
    private readonly HashSet<DateTime> _cancelled;

    public EventSchedule(EventInfo evt, IEnumerable<Cancellation> cancellations)
    {
        _event = evt;
        _cancelled = cancellations.Where(x => x.EventNumber == evt.Id).Select(x => x.Date.Date).ToHashSet();
        HeldDates = evt.LastRunDate == null
            ? new List<DateTime>()
            : Dates().TakeWhile(x => x <= evt.LastRunDate.Value.Date).ToList();
    }

    /// <summary>The dates of the runs held; run n is HeldDates[n - 1].</summary>
    public IReadOnlyList<DateTime> HeldDates { get; }

    /// <summary>The date of any run number, including the coming runs after the last one held.</summary>
    public DateTime DateOf(int runNumber) => Dates().Skip(runNumber - 1).First();

    public bool IsHeld(int runNumber) => runNumber >= 1 && runNumber <= HeldDates.Count;

    /// <summary>The next dates after the last run held; none for an event that has closed.</summary>
    public List<DateTime> NextDates(int count)
    {
        if (_event.Status == "Defunct")
        {
            return new List<DateTime>();
        }

        return Dates().Skip(HeldDates.Count).Take(count).ToList();
    }

    private IEnumerable<DateTime> Dates()
    {
        for (var date = _event.FirstRunDate.Date; ; date = date.AddDays(7))
        {
            if (!_cancelled.Contains(date))
            {
                yield return date;
            }
        }
    }
}
