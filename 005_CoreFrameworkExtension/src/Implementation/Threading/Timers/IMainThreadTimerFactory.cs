using System;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    /// <summary>
    /// Both overloads default to a mode named for waiting on handler completion. The second returns
    /// a stopped timer unless started is true.
    /// </summary>
    public interface IMainThreadTimerFactory
    {
        /// <summary>
        /// Создание таймера, срабатывание обработчика будет происходить в основном потоке.
        /// </summary>
        IMainThreadTimer Create(ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks, bool writeDebugLogs = false);

        /// <summary>
        /// Создание таймера, срабатывание обработчика будет происходить в основном потоке.
        /// </summary>
        IMainThreadTimer Create(Action onTick, TimeSpan interval, bool started = false, TimerPriority priority = TimerPriority.Normal, ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks);
    }
}
