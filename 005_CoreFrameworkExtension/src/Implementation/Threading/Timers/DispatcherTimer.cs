/*
 * Raises a periodic Tick on a dispatcher's thread. A system threading timer fires on a pool
 * thread, OnTimer asks the current session to raise a postponed tick at Priority, and the session
 * calls OnSessionTick, which invokes the handlers. Start creates the session and arms the system
 * timer with Interval as both due time and period; Stop disposes the session and disarms the
 * timer. One lock guards the session, the settings and both callbacks. In
 * WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks mode, the timer pauses on each fire
 * and is rearmed only after handlers return.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    public class DispatcherTimer : IDispatcherTimer
    {
        private readonly ISystemTimer _systemTimer;
        private readonly IThreadDispatcher _threadDispatcher;
        private readonly ITimerSessionFactory _timerSessionFactory;
        private readonly bool _writeDebugLogs;
        private         TimeSpan           _interval;
        private TimerPriority _priority;
        /// <summary>
        /// Non-null exactly while the timer is started; callbacks that arrive after Stop see null
        /// and do nothing.
        /// </summary>
        private ITimerSession? _session;
        private readonly Action _onSessionTickMethod;
        private readonly object _lockObject = new object();

        protected DispatcherTimer(
            IThreadDispatcher threadDispatcher, ISystemTimersFactory systemTimersFactory,
            ITimerSessionFactory timerSessionFactory, bool writeDebugLogs)
        {
            _threadDispatcher = threadDispatcher;
            _timerSessionFactory = timerSessionFactory;
            _writeDebugLogs = writeDebugLogs;
            // Created disarmed, with Infinite due time and period; only Start arms it.
            _systemTimer = systemTimersFactory.Create(OnTimer, Timeout.Infinite, Timeout.Infinite);
            _onSessionTickMethod = OnSessionTick;
        }

        public bool IsStarted => _session != null;

        public event Action? Tick;

        public bool IsDisposed { get; private set; }
        
        public string? DisposeStackTrace { get; private set; }

        public ScheduleMode ScheduleMode { get; set; }

        public TimerPriority Priority
        {
            get => _priority;
            set
            {
                lock(_lockObject)
                {
                    _priority = value;
                    // Restarts a running timer, so the next tick comes a full interval after the
                    // change.
                    RestartIfStarted();
                }
            }
        }

        public TimeSpan Interval
        {
            get => _interval;
            set
            {
                lock(_lockObject)
                {
                    // These limits match System.Threading.Timer. Example: 50 days is 4,320,000,000
                    // ms, which is above uint.MaxValue (4,294,967,295), so it is rejected.
                    if(value.TotalMilliseconds >= uint.MaxValue)
                        throw new ArgumentOutOfRangeException($"{nameof(Interval)} is too large. Value must be less that {uint.MaxValue} milliseconds");

                    if(value.TotalMilliseconds < -1)
                        throw new ArgumentOutOfRangeException("Interval must be either non-negative and less than or equal to uint.MaxValue or -1");

                    if (_interval == value)
                        return;

                    _interval = value;
                    RestartIfStarted();
                }
            }
        }

        public void Start()
        {
            lock (_lockObject)
            {
                if (IsDisposed)
                    return;

                if (_session != null)
                    return;

                _session = _timerSessionFactory.Create(_threadDispatcher);
                _session.Tick += _onSessionTickMethod;
                StartThreadingTimer();
            }
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                if (_session == null)
                    return;

                _session.Tick -= _onSessionTickMethod;
                _session.Dispose();
                _session = null;
                StopThreadingTimer();
            }
        }
        
        public event Action<DispatcherTimer>? Disposed;

        public void ResetDisposeStackTrace()
        {
            DisposeStackTrace = null;
        }

        private void RestartIfStarted()
        {
            if (_session == null)
                return;

            // Stop and Start re-enter the lock the setter already holds, which Monitor allows on
            // the same thread.
            Stop();
            Start();
        }

        private void StopThreadingTimer()
        {
            _systemTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void StartThreadingTimer()
        {
            _systemTimer.Change(Interval, Interval);
        }

        private void OnTimer()
        {
            lock (_lockObject)
            {
                if (_session == null)
                    return;

                if (ScheduleMode == ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)
                    StopThreadingTimer();

                // In pause mode, OnSessionTick does the rearming; the tick itself runs later on
                // the dispatcher, not on this timer thread.
                _session.RaiseTickPostponed(Priority);
            }
        }

        private void OnSessionTick()
        {
            lock (_lockObject)
            {
                if (_session == null)
                    return;

                // Handlers run inside the lock. A handler may call Stop or change settings on the
                // same thread, but other threads that touch the timer wait until the handlers
                // return.
                Tick?.Invoke();

                // The null check skips rearming when a handler called Stop. Example: with Interval
                // at 100 ms and a 30 ms handler, the next fire comes 100 ms after the handler
                // ends.
                if (ScheduleMode == ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks && _session != null)
                {
                    StartThreadingTimer();
                }
            }
        }
        
        private void WriteDisposeStackTrace()
        {
            try
            {
                // Records where Dispose was called, without file information, for diagnosing later
                // use; any failure is ignored.
                DisposeStackTrace = new StackTrace(0, false).ToString();
            }
            catch
            {
                // ignored
            }
        }
        
        public void Dispose()
        {
            lock (_lockObject)
            {
                if (IsDisposed)
                    return;

                IsDisposed = true;

                if (_writeDebugLogs)
                {
                    WriteDisposeStackTrace();
                }

                Stop();
                _systemTimer.Dispose();
            }
            // Tick is cleared and Disposed is raised outside the lock; the factory's handler then
            // takes its own lock to unregister.
            Tick = null;
            Disposed?.Invoke(this);
        }
    }
}
