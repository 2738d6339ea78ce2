using Microsoft.Maui.Dispatching;

namespace Valsano.Tests.TestSupport;

/// <summary>
/// Runs dispatched work at once on the calling thread, as the UI thread would in order.
/// </summary>
public sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
{
    public static void Install() => DispatcherProvider.SetCurrent(new InlineDispatcher());

    public bool IsDispatchRequired => false;

    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}
