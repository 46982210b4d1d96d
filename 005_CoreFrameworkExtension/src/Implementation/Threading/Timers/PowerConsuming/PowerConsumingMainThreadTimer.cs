/*
 * Ticks on the main-thread dispatcher; the class adds no behaviour of its own and hands its
 * dispatcher and factories to DispatcherTimer, with the last argument false.
 */
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers.PowerConsuming;

namespace Core.Framework.Extension.Implementation.Threading.Timers.PowerConsuming
{
    public class PowerConsumingMainThreadTimer : DispatcherTimer, IPowerConsumingMainThreadTimer
    {
        public PowerConsumingMainThreadTimer(IMainThreadDispatcher mainThreadDispatcher, ISystemTimersFactory systemTimersFactory, ITimerSessionFactory timerSessionFactory)
            : base(mainThreadDispatcher, systemTimersFactory, timerSessionFactory, false)
        {
        }
    }
}
