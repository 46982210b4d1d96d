/*
 * Posts a timer tick to the dispatcher at a chosen priority and raises Tick there, unless the
 * session has already been disposed.
 */
using System;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    public class TimerSession : ITimerSession, IDisposable
    {
        private readonly IThreadDispatcher _threadDispatcher;

        private bool _isDisposed;

        private readonly Action _raiseTickMethod;

        public TimerSession(IThreadDispatcher threadDispatcher)
        {
            _threadDispatcher = threadDispatcher;
            // Caches the delegate so each post reuses one instance instead of creating a new one.
            _raiseTickMethod = RaiseTick;
        }

        public event Action Tick;

        public void RaiseTickPostponed(TimerPriority priority)
        {
            _threadDispatcher.ExecuteAsync(_raiseTickMethod, priority.ToDispatcherPriority(), Framework.Extension.Cancellation.PublicCancellationToken.None);
        }

        private void RaiseTick()
        {
            // Drops a tick that was queued before Dispose but runs after it.
            if (!_isDisposed)
            {
                Tick?.Invoke();
            }
        }
       
        public void Dispose()
        {
            _isDisposed = true;
        }
    }
}
