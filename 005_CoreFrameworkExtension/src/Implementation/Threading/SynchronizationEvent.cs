/*
 * Wraps ManualResetEventSlim as an auto-resetting wait: each WaitOne resets the event after it
 * wakes, so the next wait blocks until Set is called again. Set and WaitOne throw after Dispose,
 * and Dispose may be called repeatedly.
 */
using System;
using System.Threading;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Implementation.Threading
{
    internal class SynchronizationEvent : ISynchronizationEvent
    {
        private readonly ManualResetEventSlim _manualResetEventSlim = new ManualResetEventSlim();

        public void Set()
        {
            if (IsDisposed)
                throw new ObjectDisposedException("The object SynchronizationEvent has already been disposed.");

            _manualResetEventSlim.Set();
        }

        public bool WaitOne()
        {
            return WaitOne(Timeout.InfiniteTimeSpan);
        }

        public bool WaitOne(TimeSpan timeout)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("The object SynchronizationEvent has already been disposed.");

            // Returns false when the timeout elapses while the event is unset; the infinite
            // overload therefore returns true.
            var result = _manualResetEventSlim.Wait(timeout); 
            _manualResetEventSlim.Reset();
            return result;
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;

            IsDisposed = true;
            _manualResetEventSlim.Dispose();
        }
    }
}
