using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    /// <summary>
    /// Dispatcher timer whose ticks are raised on the UI thread.
    /// </summary>
    public class UIThreadTimer : DispatcherTimer, IUIThreadTimer
    {
        public UIThreadTimer(IUIThreadDispatcher uiThreadDispatcher, ISystemTimersFactory systemTimersFactory, ITimerSessionFactory timerSessionFactory)
            : base(uiThreadDispatcher, systemTimersFactory, timerSessionFactory, false)
        {
        }
    }
}
