using System;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// Collects repeated RaiseIfNeeded calls and raises Raised once for them on the main thread.
    /// </summary>
    public interface IDeferredEvent
    {
        event Action Raised;

        void RaiseIfNeeded();
    }

    public interface IDeferredEventsFactory
    {
        IDeferredEvent Create(TimeSpan delay);

        IDeferredEvent Create(TimeSpan delay, TimerPriority timerPriority);

        IDeferredEvent Create(TimeSpan minDelay, int maxScheduledTickCount);

        IDeferredEvent Create(TimeSpan minDelay, int maxScheduledTickCount, TimerPriority timerPriority);
    }
}
