// The phone's stand-in: one UI thread. Everything the app posts back after an await runs here in
// order, and the host pumps it between commands until the app goes quiet.
using System.Collections.Concurrent;

namespace Valsano.Host;

public sealed class UiThread : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new();
    private readonly int _threadId = Environment.CurrentManagedThreadId;

    public static UiThread Current { get; private set; }

    public bool IsCurrent => Environment.CurrentManagedThreadId == _threadId;

    public static UiThread Install()
    {
        Current = new UiThread();
        SetSynchronizationContext(Current);
        return Current;
    }

    public override void Post(SendOrPostCallback callback, object state) => _queue.Add((callback, state));

    public override void Send(SendOrPostCallback callback, object state)
    {
        if (IsCurrent)
        {
            callback(state);
            return;
        }

        using var done = new ManualResetEventSlim();
        Post(_ => { callback(state); done.Set(); }, null);
        done.Wait();
    }

    /// <summary>
    /// Runs posted work until none has come for the quiet time, or until the limit; work that
    /// throws is reported and the pump goes on, as a phone's UI thread would crash instead.
    /// </summary>
    public void RunUntilQuiet(TimeSpan quiet, TimeSpan limit, Func<bool> stop = null)
    {
        var deadline = DateTime.UtcNow + limit;
        while (DateTime.UtcNow < deadline && stop?.Invoke() != true)
        {
            if (!_queue.TryTake(out var work, quiet))
            {
                return;
            }

            try
            {
                work.Callback(work.State);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[error] {ex.GetBaseException().GetType().Name}: {ex.GetBaseException().Message}");
            }
        }
    }
}
