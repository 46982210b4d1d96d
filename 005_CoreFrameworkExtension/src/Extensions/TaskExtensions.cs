using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension
{
    /// <summary>
    /// Declared in the library's root namespace, so that callers importing System.Threading.Tasks
    /// too bind to these methods without a clash with System.Threading.Tasks.TaskExtensions.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Completes after the delay, or as canceled when the token is cancelled first.
        /// </summary>
        public static Task Delay(TimeSpan delay, IPublicCancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken.SystemThreadingToken);
        }

        /// <summary>
        /// Cancels the task of the source when the token is cancelled.
        /// </summary>
        public static IPublicCancellationTokenRegistration CancelBy(this TaskCompletionSource taskCompletionSource, IPublicCancellationToken cancellationToken)
        {
            return PublicCancellationTokenRegistration.Attach(taskCompletionSource, cancellationToken);
        }

        /// <summary>
        /// A fault or cancellation of the task ends the source's task the same way.
        /// </summary>
        public static void HandleExceptionAsResult(this Task task, TaskCompletionSource taskCompletionSource)
        {
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    taskCompletionSource.TrySetException(t.Exception!.InnerExceptions);
                else if (t.IsCanceled)
                    taskCompletionSource.TrySetCanceled();
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        public static bool TryComplete(this TaskCompletionSource<object> taskCompletionSource)
        {
            return taskCompletionSource.TrySetResult(null);
        }

        /// <summary>
        /// Awaits the task; its cancellation ends the wait quietly.
        /// </summary>
        public static async Task HandleCancellationAsync(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
