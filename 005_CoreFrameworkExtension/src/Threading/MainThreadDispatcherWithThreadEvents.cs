/*
 * Exposes each dispatcher hook as an event. Scheduled fires on the enqueuing thread; Started,
 * Finished and Inactive fire on the dispatcher thread, so slow handlers there delay queued work.
 * Cancelled items raise neither Started nor Finished.
 */
using System.Runtime.CompilerServices;

namespace Core.Framework.Extension.Threading;

public class MainThreadDispatcherWithThreadEvents : MainThreadDispatcher, IThreadDispatcherEvents
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override void OnScheduled(in DispatcherPriority priority)
    {
        Scheduled?.Invoke(priority);
    }

    public event Action<DispatcherPriority> Scheduled;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override void OnStarting(in DispatcherPriority priority, in Action action)
    {
        // Started also passes the action, so a handler can tell what is about to run.
        Started?.Invoke(priority, action);
    }

    public event Action<DispatcherPriority, Action> Started;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override void OnFinished(in DispatcherPriority priority)
    {
        Finished?.Invoke(priority);
    }

    public event Action<DispatcherPriority> Finished;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected override void OnInactive()
    {
        Inactive?.Invoke();
    }

    public event Action Inactive;
}
