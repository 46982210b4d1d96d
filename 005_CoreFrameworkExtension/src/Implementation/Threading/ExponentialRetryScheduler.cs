/*
 * Schedules one-shot retry callbacks whose delay doubles with each attempt, starting from
 * initialRetryDelay. Schedule disposes any earlier timer and creates a new started timer for the
 * computed delay. The tick stops that timer and raises DelayElapsed once. Callers keep their own
 * retry count and use IsMaxRetryReached to decide when to give up.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading
{
    [Export(InstanceKind.InstancePerDependency, typeof(IExponentialRetryScheduler))]
    public class ExponentialRetryScheduler : IExponentialRetryScheduler, IDisposable
    {
        private readonly IMainThreadTimerFactory _mainThreadTimerFactory;
        private readonly int _maxRetryCount;
        private readonly TimeSpan _initialRetryDelay;
        private IMainThreadTimer _timer;

        public ExponentialRetryScheduler(int maxRetryCount, TimeSpan initialRetryDelay, IMainThreadTimerFactory mainThreadTimerFactory)
        {
            _maxRetryCount = maxRetryCount;
            _initialRetryDelay = initialRetryDelay;
            _mainThreadTimerFactory = mainThreadTimerFactory;
        }

        public event Action DelayElapsed;

        public bool IsMaxRetryReached(int retryCount)
        {
            return retryCount >= _maxRetryCount;
        }

        /// <summary>
        /// Delay is initialRetryDelay × 2^retryCount. For example, 500 ms with retryCount 3 gives
        /// 500 × 8 = 4000 ms, and retryCount 0 gives the initial delay unchanged.
        /// </summary>
        public TimeSpan GetDelay(int retryCount)
        {
            var exponent = Math.Pow(2, retryCount);
            return TimeSpan.FromTicks((long)(_initialRetryDelay.Ticks * exponent));
        }

        public void Schedule(int retryCount)
        {
            // Scheduling at or past maxRetryCount throws instead of waiting. With maxRetryCount 3,
            // the counts 0, 1 and 2 are allowed.
            if (IsMaxRetryReached(retryCount))
            {
                throw new InvalidOperationException("Max retry count reached.");
            }

            // Only one retry is pending at a time, because a new Schedule replaces the previous
            // timer.
            DisposeTimer();
            _timer = _mainThreadTimerFactory.Create(OnTimerTick, GetDelay(retryCount), true, TimerPriority.Normal,
                ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks);
        }

        public void Dispose()
        {
            DisposeTimer();
        }

        private void OnTimerTick()
        {
            // Stopping the timer makes it fire once; the next wait needs another Schedule call.
            _timer?.Stop();
            DelayElapsed?.Invoke();
        }

        private void DisposeTimer()
        {
            _timer?.Dispose();
        }
    }
}
