/*
 * Runs actions on one dedicated thread that the constructor starts, taking them from three
 * priority queues. Callers on any thread enqueue through Execute, ExecuteAsync or Yield; Enqueue
 * stores a QueueItem and sets the event. ProcessQueue then wakes and drains the queues, highest
 * priority first, reporting each step through overridable hooks. ExecuteAsync attaches a
 * TaskCompletionSource so the caller sees the outcome; failures from plain Execute go to
 * UnhandledException. Dispose stops the loop and waits for the thread.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Threading;

public class MainThreadDispatcher : IMainThreadDispatcher, IUIThreadDispatcher, IDisposable
{
    private readonly       Thread                                  _dispatcherThread;
    private readonly       ConcurrentQueue<QueueItem>              _highPriorityQueue   = new ();
    private readonly       ConcurrentQueue<QueueItem>              _middlePriorityQueue = new ();
    private readonly       ConcurrentQueue<QueueItem>              _lowPriorityQueue    = new ();
    private readonly       ManualResetEventSlim                    _queueNotifier       = new (false);
    private readonly       CancellationTokenSource                 _dispatcherCancellationTokenSource = new ();

    public MainThreadDispatcher()
    {
        _dispatcherThread = new Thread(ProcessQueue);

        _dispatcherThread.Start();
    }

    public Task ExecuteAsync(Action actionToExecute, DispatcherPriority priority, IPublicCancellationToken cancellationToken)
    {
        // Created without RunContinuationsAsynchronously, so continuations on the returned task
        // may run inline on the dispatcher thread.
        var taskCompletionSource = new TaskCompletionSource<object>();

        Enqueue(in actionToExecute, in priority, cancellationToken, taskCompletionSource);

        return taskCompletionSource.Task;
    }

    public void Execute(Action actionToExecute, DispatcherPriority priority)
    {
        Enqueue(in actionToExecute, in priority, PublicCancellationToken.None);
    }

    public void Execute(Action actionToExecute, DispatcherPriority priority, IPublicCancellationToken cancellationToken)
    {
        Enqueue(in actionToExecute, in priority, cancellationToken);
    }

    public void ExecuteAndWait(Action actionToExecute, DispatcherPriority priority)
    {
        ((IUIThreadDispatcher)this).ExecuteAndWait(actionToExecute, priority);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Enqueue(in Action actionToExecute, in DispatcherPriority priority, IPublicCancellationToken cancellationToken, TaskCompletionSource<object> taskCompletionSource = null)
    {
        var queueItem = new QueueItem(actionToExecute, priority, cancellationToken, taskCompletionSource);

        switch (priority)
        {
            case DispatcherPriority.High:
                _highPriorityQueue.Enqueue(queueItem);
                break;

            case DispatcherPriority.Middle:
                _middlePriorityQueue.Enqueue(queueItem);
                break;

            case DispatcherPriority.Low:
                _lowPriorityQueue.Enqueue(queueItem);
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(priority), priority, null);
        }

        // OnScheduled runs on the enqueuing thread; the other hooks run on the dispatcher thread.
        OnScheduled(in priority);

        _queueNotifier.Set();
    }

    public Task Yield()
    {
        // The task completes when the loop reaches this empty action, after any High items and
        // earlier Middle items still waiting.
        return ExecuteAsync(() => { }, DispatcherPriority.Middle, PublicCancellationToken.None);
    }

    public event UnhandledExceptionEventHandler UnhandledException;

    private void ProcessQueue()
    {
        while (!_dispatcherCancellationTokenSource.IsCancellationRequested)
        {
            _queueNotifier.Wait();
            // Reset comes before the drain: an item enqueued during the drain sets the event
            // again, so the next Wait returns at once and that item is not left waiting.
            _queueNotifier.Reset();

            // Every pass starts again at High, so a High item queued mid-drain runs before the
            // remaining Middle and Low items; Low runs only when both others are empty.
            while (TryDequeue(out var item))
            {
                var priority = item.Priority;

                // A cancelled item runs neither OnStarting nor OnFinished; only its task, if there
                // is one, is cancelled.
                if (item.CancellationToken.IsCanceled)
                {
                    item.TaskCompletionSource?.TrySetCanceled();
                    continue;
                }

                try
                {
                    var action = item.ActionToExecute;

                    OnStarting(in priority, in action);

                    action();

                    item.TaskCompletionSource?.TrySetResult(null);
                }
                catch (Exception exception)
                {
                    // With no task to carry it, the exception goes to
                    // RaiseUnhandledExceptionEvent; if that throws, OnFinished still runs and the
                    // exception then leaves ProcessQueue, ending the dispatcher thread.
                    if (item.TaskCompletionSource != null)
                        item.TaskCompletionSource.TrySetException(exception);
                    else
                        RaiseUnhandledExceptionEvent(exception);
                }
                finally
                {
                    OnFinished(in priority);
                }
            }

            // Runs each time the queues are empty, before the shutdown check.
            OnInactive();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected virtual void OnScheduled(in DispatcherPriority priority)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected virtual void OnStarting(in DispatcherPriority priority, in Action action)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected virtual void OnFinished(in DispatcherPriority priority)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected virtual void OnInactive()
    {
    }

    private void RaiseUnhandledExceptionEvent(Exception ex)
    {
        // With no subscriber, the exception is wrapped in an AggregateException and thrown on the
        // dispatcher thread.
        if (UnhandledException == null)
            throw new AggregateException("Unhandled exception in IMainThreadDispatcher before DI initialization.", ex);

        UnhandledException(this, new UnhandledExceptionEventArgs(ex, false));
    }

    private bool TryDequeue(out QueueItem item)
    {
        if (_highPriorityQueue.TryDequeue(out item)) return true;

        if (_middlePriorityQueue.TryDequeue(out item)) return true;

        if (_lowPriorityQueue.TryDequeue(out item)) return true;

        return false;
    }

    public void Dispose()
    {
        // Cancel, then Set to wake the loop, which finishes draining any queued items before it
        // sees the cancellation; Join waits for that, so Dispose must not be called from the
        // dispatcher thread.
        _dispatcherCancellationTokenSource.Cancel();
        _queueNotifier.Set();
        _dispatcherThread.Join();
        _dispatcherCancellationTokenSource.Dispose();
        _queueNotifier.Dispose();
        GC.SuppressFinalize(this);
    }

    private readonly struct QueueItem
    {
        public QueueItem(Action actionToExecute, DispatcherPriority priority, IPublicCancellationToken cancellationToken, TaskCompletionSource<object> taskCompletionSource)
        {
            ActionToExecute = actionToExecute;
            TaskCompletionSource = taskCompletionSource;
            CancellationToken = cancellationToken;
            Priority = priority;
        }

        public Action                       ActionToExecute      { get; }
        public DispatcherPriority           Priority             { get; }
        public IPublicCancellationToken     CancellationToken    { get; }
        public TaskCompletionSource<object> TaskCompletionSource { get; }
    }
}
