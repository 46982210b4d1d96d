/*
 * Builds UI-thread timers, handing each one the UI dispatcher, system timer factory and session
 * factory this factory received. Create takes no parameters and makes no Start call; it fixes the
 * schedule mode and passes the timer to the base class's RegisterTimer, leaving interval and
 * handler for the caller.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    [Export(InstanceKind.PerDependency, typeof (IUIThreadTimerFactory))]
    public class UIThreadTimerFactory : BaseDispatcherTimerFactory, IUIThreadTimerFactory, IDisposable
    {
        private readonly ISystemTimersFactory _systemTimersFactory;
        private readonly IUIThreadDispatcher _threadDispatcher;
        private readonly ITimerSessionFactory _timerSessionFactory;

        public UIThreadTimerFactory(IUIThreadDispatcher threadDispatcher, ISystemTimersFactory systemTimersFactory, ITimerSessionFactory timerSessionFactory)
        {
            _threadDispatcher = threadDispatcher;
            _systemTimersFactory = systemTimersFactory;
            _timerSessionFactory = timerSessionFactory;
        }

        public IUIThreadTimer Create()
        {
            var timer = new UIThreadTimer(_threadDispatcher, _systemTimersFactory, _timerSessionFactory);
            // Every timer from this factory gets this mode; unlike the main-thread factory, there
            // is no overload for choosing another.
            timer.ScheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks;
            RegisterTimer(timer);
            return timer;
        }
    }
}
