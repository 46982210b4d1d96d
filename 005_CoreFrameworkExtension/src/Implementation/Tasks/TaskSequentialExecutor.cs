using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;
using Core.Framework.Extension.Tasks;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Implementation.Tasks;

/// <summary>
/// Registered as a factory, so every resolve gets its own queue and its own private cancellation.
/// </summary>
[Export(InstanceKind.Factory, typeof(ITaskSequentialExecutor))]
internal class TaskSequentialExecutor : ITaskSequentialExecutor, IDisposable
{
    private readonly IMainThreadDispatcher _mainThreadDispatcher;
    private readonly IPrivateCancellationToken _privateCancellationToken;
    private readonly IPublicCancellationLinkedTokenSourceFactory _publicCancellationLinkedTokenSourceFactory;

    private Task _lastTask = Task.CompletedTask;

    public TaskSequentialExecutor(IMainThreadDispatcher mainThreadDispatcher, IPrivateCancellationTokenFactory privateCancellationTokenFactory, IPublicCancellationLinkedTokenSourceFactory publicCancellationLinkedTokenSourceFactory)
    {
        _mainThreadDispatcher = mainThreadDispatcher;
        _publicCancellationLinkedTokenSourceFactory = publicCancellationLinkedTokenSourceFactory;
        _privateCancellationToken = privateCancellationTokenFactory.Create(new DummyThreadAssert());
    }

    /// <summary>
    /// Jobs run one at a time in call order. Each one starts on the main thread only after every
    /// job before it has ended, whatever its outcome.
    /// </summary>
    public Task ExecuteAsync(Func<IPublicCancellationToken, Task> getTask, IPublicCancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource();
        // Linked token: the job is cancelled either by the caller's token or by Dispose.
        var publicCancellationTotalTokenSource = _publicCancellationLinkedTokenSourceFactory.Create(_privateCancellationToken.PublicToken, cancellationToken);

        // The returned task re-raises the job's cancellation or exception, then disposes the
        // linked source.
        var newTask = tcs.Task.ContinueWith(t =>
        {
            CleanupTask(t, publicCancellationTotalTokenSource);
        });

        // Atomic swap, so concurrent calls still form a single chain. A link ends only when the
        // link before it and this job have both ended, so a job cancelled while queued does not
        // let the next one start while earlier jobs still run. ContinueWhenAll, unlike WhenAll,
        // leaves no faulted task behind for a failed job, so nothing goes unobserved.
        var link = new TaskCompletionSource();
        var oldTask = Interlocked.Exchange(ref _lastTask, link.Task);
        Task.Factory.ContinueWhenAll(new[] { oldTask, newTask }, _ => link.SetResult());
        var commonCancellationToken = publicCancellationTotalTokenSource.Token;

        // Cancelling before the job starts completes tcs at once, and the job is skipped.
        tcs.CancelBy(commonCancellationToken);
        oldTask.ContinueWith(_ => ScheduleTaskToMainThread(getTask, tcs, commonCancellationToken)).HandleExceptionAsResult(tcs);
        return newTask;
    }

    /// <summary>
    /// Rethrowing the inner exception makes the caller see the job's own exception, not an
    /// AggregateException. Disposal runs in every case.
    /// </summary>
    private static void CleanupTask(Task task, IDisposable publicCancellationLinkedTokenSource)
    {
        try
        {
            if (task.IsCanceled)
            {
                throw new TaskCanceledException();
            }

            if (task.Exception != null)
            {
                throw task.Exception.InnerException ?? task.Exception;
            }
        }
        finally
        {
            publicCancellationLinkedTokenSource.Dispose();
        }
    }

    private Task ScheduleTaskToMainThread(Func<IPublicCancellationToken, Task> getTask, TaskCompletionSource tcs, IPublicCancellationToken cancellationToken)
    {
        var t = _mainThreadDispatcher.ExecuteAsync(() => ExecuteTaskInMainThread(getTask, cancellationToken, tcs), DispatcherPriority.Middle, cancellationToken);
        t.HandleExceptionAsResult(tcs);
        return t;
    }

    /// <summary>
    /// Async void: every outcome has to end up in tcs, because nothing else observes this method.
    /// </summary>
    private static async void ExecuteTaskInMainThread(Func<IPublicCancellationToken, Task> getTask, IPublicCancellationToken commonCancellationToken, TaskCompletionSource tcs)
    {
        try
        {
            // Already cancelled while queued, so getTask is never called.
            if (tcs.Task.IsCanceled)
            {
                return;
            }

            await getTask(commonCancellationToken).ConfigureAwait(false);

            tcs.SetResult();
        }
        catch (OperationCanceledException ex)
        {
            tcs.TrySetCanceled(ex.CancellationToken);
        }
        catch (Exception ex)
        {
            tcs.TrySetException(ex);
        }
    }

    /// <summary>
    /// Cancels every queued and running job through their linked tokens.
    /// </summary>
    public void Dispose()
    {
        _privateCancellationToken.TryCancel();
    }
}
