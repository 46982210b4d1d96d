/*
 * Wraps an action so that running it settles a Task. Cancelled before start, the task is
 * cancelled; success completes it. A thrown exception is logged, stored in the task and passed to
 * the OnException hook, not rethrown.
 */
using System.Threading;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Threading.Callbacks;

public class CancelableActionWithTask : ICancelableActionWithTask

{
    private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(CancelableActionWithTask));

    private readonly CancellationToken             _cancellationToken;
    private readonly TaskCompletionSource<object>  _taskCompletionSource;

    public CancelableActionWithTask(Action action, CancellationToken cancellationToken)
    {
        Action             = action;
        _cancellationToken = cancellationToken;
        _taskCompletionSource = new TaskCompletionSource<object>();
    }

    public Task Task => _taskCompletionSource.Task;

    public void ExecuteIfNotCanceled()
    {
        // The Try calls let the task keep only its first outcome if ExecuteIfNotCanceled runs more
        // than once, though the action itself runs again.
        if (_cancellationToken.IsCancellationRequested)
        {
            _taskCompletionSource.TrySetCanceled();
            
            return;
        }

        try
        {
            Action();

            _taskCompletionSource.TryComplete();
        }
        catch (Exception exception)
        {
            LogException(exception);
            _taskCompletionSource.TrySetException(exception);
            OnException();
        }
    }

    public Action Action { get; }

    protected virtual void LogException(Exception exception)
    {
        // A ThreadAbortException is still stored in the task; only its log entry is skipped.
        if (exception is ThreadAbortException) return;

        Logger.Error(exception, $"Unhandled exception in {nameof(CancelableActionWithTask)}");
    }

    protected virtual void OnException()
    {
    }
}
