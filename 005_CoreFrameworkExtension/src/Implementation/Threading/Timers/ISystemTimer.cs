using System;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    /// <summary>
    /// A thread-pool timer as System.Threading.Timer has it; Change reschedules it.
    /// </summary>
    public interface ISystemTimer : IDisposable
    {
        bool Change(int dueTime, int period);

        bool Change(TimeSpan dueTime, TimeSpan period);
    }

    public interface ISystemTimersFactory
    {
        ISystemTimer Create(Action callback, int dueTime, int period);

        ISystemTimer Create(Action callback, TimeSpan dueTime, TimeSpan period);
    }
}
