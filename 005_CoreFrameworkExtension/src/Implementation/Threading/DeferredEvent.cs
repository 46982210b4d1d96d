/*
 * Turns many RaiseIfNeeded calls into fewer Raised events, paced by a main-thread timer ticking at
 * least minDelay apart. Each request bumps a pending counter and starts the timer. On every tick,
 * one pending request raises at once. Several pending requests are held back until
 * maxScheduledTickCount ticks have passed since the last raise. With no pending requests, the
 * timer stops after maxIdleTick ticks. All state is touched only from RaiseIfNeeded and the
 * timer's Tick handler.
 */
using System;
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading
{
    public class DeferredEvent : IDeferredEvent, IDisposable
    {
        private readonly int _maxIdleTick;
        private readonly int _maxScheduledTickCount;
        private readonly IMainThreadTimer _timer;
        private bool _isDisposed;
        /// <summary>
        /// Counts ticks since the last raise or stop; idle ticks before a new request also count
        /// toward the maxScheduledTickCount limit.
        /// </summary>
        private int _timerTickCount;
        /// <summary>
        /// Pending request count: zero means idle, one means raise on the next tick, and more means
        /// a burst that is being throttled.
        /// </summary>
        private int _wasRaiseScheduledCount;

        public DeferredEvent(TimeSpan minDelay, int maxScheduledTickCount, int maxIdleTick, TimerPriority timerPriority,
            IMainThreadTimerFactory timerFactory)
        {
            _maxScheduledTickCount = maxScheduledTickCount;
            _maxIdleTick = maxIdleTick;
            _timer = timerFactory.Create(ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks, true);
            _timer.Priority = timerPriority;
            _timer.Interval = minDelay;
            _timer.Tick += OnTick;
        }

        public event Action Raised;

        public void RaiseIfNeeded()
        {
            if (_isDisposed)
            {
                return;
            }

            // Calls after Dispose return early, so a disposed instance never restarts its timer.
            _wasRaiseScheduledCount++;
            if (!_timer.IsStarted)
            {
                _timer.Start();
            }
        }

        private void OnTick()
        {
            _timerTickCount++;
            switch (_wasRaiseScheduledCount)
            {
                case 0:
                    if (_timerTickCount >= _maxIdleTick)
                    {
                        StopTimer();
                    }

                    break;
                case 1:
                    DoRaise();
                    break;
                // Example with maxScheduledTickCount 3 and requests arriving before every tick:
                // ticks 1 and 2 fold the count back to 1, and tick 3 raises. Once requests stop,
                // the next tick raises, because the count is then exactly 1.
                default:
                    if (_timerTickCount >= _maxScheduledTickCount)
                    {
                        DoRaise();
                    }
                    else
                    {
                        _wasRaiseScheduledCount = 1;
                    }

                    break;
            }
        }

        private void DoRaise()
        {
            // Both counters reset before invoking handlers, so a RaiseIfNeeded call from inside a
            // handler schedules a new raise.
            _wasRaiseScheduledCount = 0;
            _timerTickCount = 0;
            Raised?.Invoke();
        }

        private void StopTimer()
        {
            if (!_timer.IsStarted)
            {
                return;
            }

            _timer.Stop();
            _timerTickCount = 0;
        }

        public void Dispose()
        {
            // The flag is set first, so RaiseIfNeeded cannot restart the timer while it is being
            // torn down.
            _isDisposed = true;
            _timer.Tick -= OnTick;
            StopTimer();
            _timer.Dispose();
        }
    }
}
