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
            _timer = new Timer(InvokeCallback, callback, delayInMilliseconds, -1);
        }

        public ThreadingTimer(Action callback, int delayInMilliseconds, int period)
        {
            _timer = new Timer(InvokeCallback, callback, delayInMilliseconds, period);
        }

        public void Change(int delay)
        {
            _timer.Change(delay, -1);
        }

        public void Change(int delay, int period)
        {
            _timer.Change(delay, period);
        }

        public void Stop()
        {
            _timer.Change(-1, -1);
        }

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
