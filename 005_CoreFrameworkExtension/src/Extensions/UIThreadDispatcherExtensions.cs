/*
 * Runs code on the UI thread through IUIThreadDispatcher, either blocking until it finishes or
 * returning an awaitable task. Each full overload compares the current managed thread id with the
 * UIThreadAssert thread id. On the UI thread it runs the delegate inline, so work is never queued
 * to the thread that is waiting on it. The shorter overloads pass DispatcherPriority.High and
 * PublicCancellationToken.None. A result gets back to the caller through a local that the
 * dispatched lambda assigns.
 */
using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Extensions;

public static class UIThreadDispatcherExtensions
{
    public static T WaitResult<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource)
    {
        return WaitResult(mainThreadDispatcher, resultSource, DispatcherPriority.High, PublicCancellationToken.None);
    }

    public static T WaitResult<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource, DispatcherPriority priority)
    {
        return WaitResult(mainThreadDispatcher, resultSource, priority, PublicCancellationToken.None);
    }

    public static T WaitResult<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource, DispatcherPriority priority, IPublicCancellationToken cancellationToken)
    {
        // The inline path ignores both the priority and the cancellation token.
        var isForegroundThread = Environment.CurrentManagedThreadId == UIThreadAssert.Instance.ThreadId();

        if (isForegroundThread)
        {
            return resultSource();
        }

        // Assigned only by the dispatched lambda and read after the wait, so it keeps default(T)
        // only if the lambda never ran.
        var result = default(T);

        mainThreadDispatcher
            .ExecuteAsync(() => result = resultSource(), priority, cancellationToken)
            .Wait(cancellationToken.SystemThreadingToken);

        return result;
    }

    public static Task<T> WaitResultAsync<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource)
    {
        return WaitResultAsync(mainThreadDispatcher, resultSource, DispatcherPriority.High, PublicCancellationToken.None);
    }

    public static Task<T> WaitResultAsync<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource, DispatcherPriority priority)
    {
        return WaitResultAsync(mainThreadDispatcher, resultSource, priority, PublicCancellationToken.None);
    }

    public static async Task<T> WaitResultAsync<T>(this IUIThreadDispatcher mainThreadDispatcher, Func<T> resultSource, DispatcherPriority priority, IPublicCancellationToken cancellationToken)
    {
        var isForegroundThread = Environment.CurrentManagedThreadId == UIThreadAssert.Instance.ThreadId();

        if (isForegroundThread)
        {
            // On the UI thread the async method finishes synchronously and returns an already
            // completed task.
            return resultSource();
        }

        var result = default(T);

        // Awaiting rethrows the task's exception directly instead of wrapping it in
        // AggregateException.
        await mainThreadDispatcher.ExecuteAsync(() => result = resultSource(), priority, cancellationToken);
        return result;
    }

    public static void ExecuteAndWait(this IUIThreadDispatcher mainThreadDispatcher, Action actionToExecute)
    {
        mainThreadDispatcher.ExecuteAndWait(actionToExecute, DispatcherPriority.High, PublicCancellationToken.None);
    }

    public static void ExecuteAndWait(this IUIThreadDispatcher mainThreadDispatcher, Action actionToExecute, DispatcherPriority priority)
    {
        mainThreadDispatcher.ExecuteAndWait(actionToExecute, priority, PublicCancellationToken.None);
    }
    
    public static void ExecuteAndWait(this IUIThreadDispatcher mainThreadDispatcher, Action actionToExecute, DispatcherPriority priority, IPublicCancellationToken cancellationToken)
    {
        // Same UI-thread shortcut as WaitResult, so the action runs inline with no priority or
        // token applied.
        var isForegroundThread = Environment.CurrentManagedThreadId == UIThreadAssert.Instance.ThreadId();

        if (isForegroundThread)
        {
            actionToExecute();
            return;
        }

        mainThreadDispatcher
            .ExecuteAsync(actionToExecute, priority, cancellationToken)
            .Wait(cancellationToken.SystemThreadingToken);
    }

    /// <summary>
    /// Unlike the other methods here, there is no UI-thread check; the call goes through
    /// IThreadDispatcher.Execute at High priority.
    /// </summary>
    public static void Execute(this IUIThreadDispatcher uiThreadDispatcher, Action actionToExecute)
    {
        ((IThreadDispatcher)uiThreadDispatcher).Execute(actionToExecute, DispatcherPriority.High);
    }
}
