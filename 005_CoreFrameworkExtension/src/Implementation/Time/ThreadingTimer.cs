/*
 * Wraps System.Threading.Timer, so the callback runs on a thread-pool thread, not on the caller's
 * thread. The Action is passed as the timer state and invoked through the static InvokeCallback.
 * Forms without a period fire once. Stop only disarms the timer, so Change can arm it again until
 * Dispose is called.
 */
using System;
using System.Threading;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    public class ThreadingTimer : IThreadingTimer, IDisposable
    {
        private readonly Timer _timer;

        public ThreadingTimer(Action callback, int delayInMilliseconds)
        {
            // Timeout.Infinite as the period makes this constructor one-shot.
            _timer = new Timer(InvokeCallback, callback, delayInMilliseconds, Timeout.Infinite);
        }

        public ThreadingTimer(Action callback, int delayInMilliseconds, int period)
        {
            _timer = new Timer(InvokeCallback, callback, delayInMilliseconds, period);
        }

        public void Change(int delay)
        {
            // Re-arms as one-shot; a period set earlier is dropped.
            _timer.Change(delay, Timeout.Infinite);
        }

        public void Change(int delay, int period)
        {
            _timer.Change(delay, period);
        }

        public void Stop()
        {
            // Both values infinite disarm the timer without releasing it.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Static so the timer holds no reference to this wrapper; a null or non-Action state does
        /// nothing.
        /// </summary>
        private static void InvokeCallback(object state)
        {
            (state as Action)?.Invoke();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
