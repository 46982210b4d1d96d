/*
 * Tracks the timers a factory creates, so disposing the factory disposes every timer that is still
 * alive. Each timer removes itself through its Disposed event. One lock guards the set against
 * concurrent registration, removal and disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    public abstract class BaseDispatcherTimerFactory : IDisposable
    {
        private readonly object _lockObject = new object();
        private readonly HashSet<IDispatcherTimer> _timers = new HashSet<IDispatcherTimer>();
        
        protected void RegisterTimer(IDispatcherTimer dispatcherTimer)
        {
            lock (_lockObject)
            {
                _timers.Add(dispatcherTimer);
                dispatcherTimer.Disposed += OnTimerDisposed;
            }
        }

        private void OnTimerDisposed(DispatcherTimer dispatcherTimer)
        {
            lock (_lockObject)
            {
                dispatcherTimer.Disposed -= OnTimerDisposed;
                _timers.Remove(dispatcherTimer);
            }
        }

        public void Dispose()
        {
            IDispatcherTimer[] timers;
            lock (_lockObject)
            {
                // Timers are copied and the set is cleared under the lock, then disposed outside
                // it; each Dispose raises Disposed, and OnTimerDisposed removes from the set, so
                // the set is never changed while being enumerated.
                timers = _timers.ToArray();
                _timers.Clear();
            }
            
            foreach (var timer in timers)
            {
                timer.Dispose();
            }
        }
    }
}
