/*
 * Runs a callback once after a delay on a timer from the given factory. On the first tick it tears
 * that timer down, then invokes the callback.
 */
using System;
using Core.Framework.Extension.Implementation.Threading.Timers;

namespace Core.Framework.Extension.Threading.Timers
{
    public class MainThreadDelayedCall : IMainThreadDelayedCall, IDisposable
    {
        private readonly Action _callback;
        private readonly IMainThreadTimer _timer;

        public MainThreadDelayedCall(
            IMainThreadTimerFactory timerFactory,
            Action callback,
            TimeSpan delayInterval)
        {
            _callback = callback;

            _timer = timerFactory.Create(OnTimer, delayInterval, 
                true, TimerPriority.Normal, ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks);
        }

        public void Dispose()
        {
            _timer.Dispose();
            _timer.Tick -= OnTimer;
        }

        private void OnTimer()
        {
            // Disposed before the callback runs, so the timer is released even if the callback
            // throws.
            Dispose();

            _callback();
        }
    }
}
