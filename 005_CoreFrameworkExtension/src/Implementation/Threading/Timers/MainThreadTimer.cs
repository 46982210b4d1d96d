/*
 * Binds the dispatcher timer to the main-thread dispatcher, so its ticks run on the main thread;
 * it adds only a constructor.
 */
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    public class MainThreadTimer : DispatcherTimer,  IMainThreadTimer
    {
        public MainThreadTimer(IMainThreadDispatcher mainThreadDispatcher, ISystemTimersFactory systemTimersFactory, ITimerSessionFactory timerSessionFactory, bool writeDebugLogs)
            : base(mainThreadDispatcher, systemTimersFactory, timerSessionFactory, writeDebugLogs)
        {
        }
    }
}
