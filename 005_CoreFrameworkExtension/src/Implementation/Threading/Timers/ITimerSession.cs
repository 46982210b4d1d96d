using System;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    /// <summary>
    /// One started period of a dispatcher timer: ticks are raised on the dispatcher's thread until
    /// the session is disposed.
    /// </summary>
    public interface ITimerSession : IDisposable
    {
        event Action Tick;

        void RaiseTickPostponed(TimerPriority priority);
    }

    public interface ITimerSessionFactory
    {
        ITimerSession Create(IThreadDispatcher threadDispatcher);
    }
}
