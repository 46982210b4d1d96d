/*
 * Adapts System.Threading.Timer to ISystemTimer, invoking an Action on a thread-pool thread at
 * each due time.
 */
using System;
using System.Threading;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    public class SystemTimerWrapper : ISystemTimer
    {
        private readonly Timer _timer;
        
        public SystemTimerWrapper(Action callback, int dueTime, int period)
        {
            // The callback is passed as the timer's state and cast back on each fire; Change and
            // Dispose forward directly to the timer.
            _timer = new Timer(c => ((Action?)c)?.Invoke(), callback, dueTime, period);
        }

        public SystemTimerWrapper(Action callback, TimeSpan dueTime, TimeSpan period)
        {
            _timer = new Timer(c => ((Action?)c)?.Invoke(), callback, dueTime, period);
        }

        public bool Change(int dueTime, int period)
        {
            return _timer.Change(dueTime, period);
        }

        public bool Change(TimeSpan dueTime, TimeSpan period)
        {
            return _timer.Change(dueTime, period);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
