/*
 * A factory for main-thread timers. By default, each new timer waits for its tick handlers to
 * finish before it rearms.
 */
using System;

namespace Core.Framework.Extension.Threading.Timers.PowerConsuming
{
    /// <summary>
    /// A main-thread timer made for frequent ticks.
    /// </summary>
    public interface IPowerConsumingMainThreadTimer : IDispatcherTimer
    {
    }

    public interface IPowerConsumingMainThreadTimerFactory
    {
        IPowerConsumingMainThreadTimer Create(ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks);

        /// <summary>
        /// started defaults to false, and priority to Normal, the only TimerPriority member.
        /// </summary>
        IPowerConsumingMainThreadTimer Create(Action onTick, TimeSpan interval, bool started = false, TimerPriority priority = TimerPriority.Normal,
            ScheduleMode scheduleMode = ScheduleMode.WaitForHandlerCompletionGuarantiesMinIntervalBetweenTicks);
    }
}
