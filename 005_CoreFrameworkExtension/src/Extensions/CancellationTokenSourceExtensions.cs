using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Extensions
{
    public static class CancellationTokenSourceExtensions
    {
        /// <summary>
        /// Cancels, then disposes; callbacks registered on the token run before the source is gone.
        /// </summary>
        public static void CancelAndDispose(this CancellationTokenSource cancellationTokenSource)
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Cause CancellationTokenSource to cancel after specified amount of time have passed.
        /// </summary>
        /// <param name="cancellationTokenSource">CancellationTokenSource to cancel.</param>
        /// <param name="delay">The time span to wait before canceling.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// <paramref name="delay"/> is less than -1 milliseconds or greater than int.MaxValue milliseconds.
        /// </exception>
        public static void CancelAfter(this CancellationTokenSource cancellationTokenSource,
            TimeSpan delay)
        {
            // Truncates toward zero before the range check. −1 is allowed, matching the timer
            // convention of an infinite wait.
            var millisecondsDelay = (long)delay.TotalMilliseconds;
            if (millisecondsDelay is < -1 or > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(delay));
            }

            try
            {
                // A source that was already cancelled gets no timer queued.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                // queue timer to call cancellationTokenSource.Cancel()
                _ = TaskExtensions.Delay(TimeSpan.FromMilliseconds(millisecondsDelay), PublicCancellationToken.None)
                    .ContinueWith(_ =>
                    {
                        try
                        {
                            // The source may be disposed by the time the delay ends; that
                            // exception is swallowed so the continuation never faults.
                            cancellationTokenSource.Cancel(throwOnFirstException : false);
                        }
                        catch (ObjectDisposedException) // suppress
                        {
                        }
                    });
            }
            catch (ObjectDisposedException) // suppress
            {
            }
        }
    }
}
