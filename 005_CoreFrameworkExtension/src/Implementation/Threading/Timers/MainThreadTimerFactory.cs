/*
 * Creates main-thread timers wired to the injected dispatcher, system-timer factory and session
 * factory. Each timer is registered with the base class, so disposing the factory disposes every
 * timer still alive. The second Create is a convenience: it sets the interval, handler and
 * priority, then starts the timer if asked.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    [Export(typeof(IMainThreadTimerFactory))]
    public class MainThreadTimerFactory : BaseDispatcherTimerFactory, IMainThreadTimerFactory
    {
        private readonly ISystemTimersFactory _systemTimersFactory;
        private readonly IMainThreadDispatcher _threadDispatcher;
        private readonly ITimerSessionFactory  _timerSessionFactory;

        public MainThreadTimerFactory(
            IMainThreadDispatcher threadDispatcher,
            ISystemTimersFactory systemTimersFactory,
            ITimerSessionFactory timerSessionFactory)
        {
            _threadDispatcher = threadDispatcher;
            _systemTimersFactory = systemTimersFactory;
            _timerSessionFactory = timerSessionFactory;
        }

        public IMainThreadTimer Create(ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks,
            bool writeDebugLogs = false)
        {
            var dispatcherTimer = new MainThreadTimer(_threadDispatcher, _systemTimersFactory, _timerSessionFactory, writeDebugLogs) {ScheduleMode = scheduleMode};
            RegisterTimer(dispatcherTimer);
            return dispatcherTimer;
        }

        public IMainThreadTimer Create(Action onTick, TimeSpan interval, bool started = false, TimerPriority priority = TimerPriority.Normal, ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks)
        {
            // Only scheduleMode is passed, so writeDebugLogs stays false.
            var timer = Create(scheduleMode);
            // Interval and priority are set before Start, so their setters find no session and
            // restart nothing.
            timer.Interval = interval;
            timer.Tick += onTick;
            timer.Priority = priority;
            // When started is false, the timer stays idle until the caller calls Start.
            if(started)
                timer.Start();
            return timer;
        }
    }
}
