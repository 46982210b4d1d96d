/*
 * Builds main-thread timers, handing each one the dispatcher, system timer factory and session
 * factory this factory received in its constructor. The short Create builds a timer, sets the
 * chosen schedule mode and passes it to the base class's RegisterTimer before returning it. The
 * long Create calls the short one, then sets interval, tick handler and priority, and calls Start
 * only when asked.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;
using Core.Framework.Extension.Threading.Timers.PowerConsuming;

namespace Core.Framework.Extension.Implementation.Threading.Timers.PowerConsuming
{
    [Export(InstanceKind.PerDependency, typeof (IPowerConsumingMainThreadTimerFactory))]
    public class PowerConsumingMainThreadTimerFactory : BaseDispatcherTimerFactory, IPowerConsumingMainThreadTimerFactory
    {
        private readonly IMainThreadDispatcher _threadDispatcher;
        private readonly ISystemTimersFactory _systemTimersFactory;
        private readonly ITimerSessionFactory _timerSessionFactory;

        public PowerConsumingMainThreadTimerFactory(IMainThreadDispatcher threadDispatcher, ISystemTimersFactory systemTimersFactory, ITimerSessionFactory timerSessionFactory)
        {
            _threadDispatcher = threadDispatcher;
            _systemTimersFactory = systemTimersFactory;
            _timerSessionFactory = timerSessionFactory;
        }

        /// <summary>
        /// The timer is registered before it is returned, so registration happens before any caller
        /// can configure or start it.
        /// </summary>
        public IPowerConsumingMainThreadTimer Create(ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)
        {
            var timer = new PowerConsumingMainThreadTimer(_threadDispatcher, _systemTimersFactory, _timerSessionFactory);
            timer.ScheduleMode = scheduleMode;
            RegisterTimer(timer);
            return timer;
        }

        public IPowerConsumingMainThreadTimer Create(Action onTick, TimeSpan interval, bool started = false, TimerPriority priority = TimerPriority.Normal,
            ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)
        {
            // Reuses the short overload so that construction, schedule mode and registration stay
            // in one place; the timer is already registered when its interval and handler are set.
            var timer = Create(scheduleMode);
            timer.Interval = interval;
            timer.Tick += onTick;
            timer.Priority = priority;
            // Start runs only after interval, handler and priority are set, so the timer is fully
            // configured before it starts; with started false the caller must call Start itself.
            if (started)
                timer.Start();
            return timer;
        }
    }
}
