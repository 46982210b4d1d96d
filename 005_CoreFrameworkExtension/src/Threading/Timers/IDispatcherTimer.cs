using System;
using Core.Framework.Extension.Implementation.Threading.Timers;

namespace Core.Framework.Extension.Threading.Timers
{
    /// <summary>
    /// A timer whose Tick is raised on a dispatcher's thread.
    /// </summary>
    public interface IDispatcherTimer : IDisposable
    {
        bool IsStarted { get; }

        event Action Tick;

        TimeSpan Interval { get; set; }

        TimerPriority Priority { get; set; }

        void Start();

        void Stop();

        /// <summary>
        /// Raised once, after the timer has been disposed.
        /// </summary>
        event Action<DispatcherTimer> Disposed;
    }

    public interface IMainThreadTimer : IDispatcherTimer
    {
    }

    public interface IUIThreadTimer : IDispatcherTimer
    {
    }

    public interface IUIThreadTimerFactory
    {
        IUIThreadTimer Create();
    }

    /// <summary>
    /// Disposing cancels the call if it has not run yet.
    /// </summary>
    public interface IMainThreadDelayedCall : IDisposable
    {
    }
}
