/*
 * Supplies a dispatcher frame action and events for work scheduled, started and finished at a
 * priority, and for the dispatcher becoming inactive.
 */
using System;

namespace Core.Framework.Extension.Threading
{
    public interface IDispatcherFrameProvider
    {
        Action Get();
    }

    public interface IThreadDispatcherEvents
    {
        event Action<DispatcherPriority> Scheduled;

        event Action<DispatcherPriority, Action> Started;

        event Action<DispatcherPriority> Finished;

        event Action Inactive;
    }
}
