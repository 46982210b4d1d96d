/*
 * Routes SynchronizationContext work onto the main-thread dispatcher at Middle priority: Post
 * queues the callback and returns at once, while Send blocks in ExecuteAndWait until the callback
 * has run.
 */
using System.Threading;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Threading;

public class MainThreadDispatcherSynchronizationContext : SynchronizationContext
{
    private readonly IMainThreadDispatcher _mainThreadDispatcher;

    public MainThreadDispatcherSynchronizationContext(IMainThreadDispatcher mainThreadDispatcher)
    {
        _mainThreadDispatcher = mainThreadDispatcher;
    }

    public override void Post(SendOrPostCallback d, object state)
    {
        _mainThreadDispatcher.Execute(() => d(state), DispatcherPriority.Middle);
    }

    public override void Send(SendOrPostCallback d, object state)
    {
        _mainThreadDispatcher.ExecuteAndWait(() => d(state), DispatcherPriority.Middle);
    }
}
