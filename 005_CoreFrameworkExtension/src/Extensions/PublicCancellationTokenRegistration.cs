/*
 * Links an IPublicCancellationToken to a TaskCompletionSource, so that cancelling the token
 * cancels the task; the generic class does the same for TaskCompletionSource<T>. Attach is the
 * only way to create either one. When the token is already cancelled, the task is cancelled at
 * once and no handler is added. Otherwise the Canceled handler is subscribed, and a continuation
 * on the task removes it once the task finishes for any reason.
 */
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Extensions;

internal class PublicCancellationTokenRegistration : IPublicCancellationTokenRegistration
{
    private readonly TaskCompletionSource _taskCompletionSource;
    private readonly IPublicCancellationToken _cancellationToken;

    private PublicCancellationTokenRegistration(TaskCompletionSource taskCompletionSource, IPublicCancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
        _taskCompletionSource = taskCompletionSource;

        // Nothing is subscribed on this path, so no continuation is needed to unsubscribe.
        if (_cancellationToken.IsCanceled)
        {
            OnCanceled();
            return;
        }

        // A cancel between the IsCanceled check and the subscription raised no event for this
        // handler, so the token is checked once more.
        _cancellationToken.Canceled += OnCanceled;
        if (_cancellationToken.IsCanceled)
        {
            OnCanceled();
        }

        // The continuation runs on result, fault or cancellation alike, and each of these removes
        // the handler from the token.
        _taskCompletionSource.Task.ContinueWith(_ => Dispose());
    }

    private void OnCanceled()
    {
        // TrySetCanceled returns false instead of throwing on a completed task, so a late cancel
        // or a double call from the event and the re-check does no harm.
        _taskCompletionSource.TrySetCanceled();
    }

    public void Dispose()
    {
        _cancellationToken.Canceled -= OnCanceled;
    }

    public static PublicCancellationTokenRegistration Attach(
        TaskCompletionSource taskCompletionSource,
        IPublicCancellationToken cancellationToken)
    {
        return new PublicCancellationTokenRegistration(taskCompletionSource, cancellationToken);
    }
}

/// <summary>
/// Same as the non-generic class, but for a TaskCompletionSource&lt;T&gt;.
/// </summary>
internal class PublicCancellationTokenRegistration<T> : IPublicCancellationTokenRegistration
{
    private readonly TaskCompletionSource<T> _taskCompletionSource;
    private readonly IPublicCancellationToken _cancellationToken;

    private PublicCancellationTokenRegistration(TaskCompletionSource<T> taskCompletionSource, IPublicCancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
        _taskCompletionSource = taskCompletionSource;

        if (_cancellationToken.IsCanceled)
        {
            OnCanceled();
            return;
        }

        _cancellationToken.Canceled += OnCanceled;
        // Same re-check as the non-generic class, covering a cancel that lands during
        // subscription.
        if (_cancellationToken.IsCanceled)
        {
            OnCanceled();
        }

        _taskCompletionSource.Task.ContinueWith(_ => Dispose());
    }

    private void OnCanceled()
    {
        _taskCompletionSource.TrySetCanceled();
    }

    public void Dispose()
    {
        _cancellationToken.Canceled -= OnCanceled;
    }

    public static PublicCancellationTokenRegistration<T> Attach(
        TaskCompletionSource<T> taskCompletionSource,
        IPublicCancellationToken cancellationToken)
    {
        return new PublicCancellationTokenRegistration<T>(taskCompletionSource, cancellationToken);
    }
}
