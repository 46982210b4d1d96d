/*
 * Builds ThreadingTimer instances for ITimerFactory. The two-argument form fires once after the
 * delay. The period form repeats every period milliseconds after the first delay.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    [Export(typeof(ITimerFactory))]
    [Export(typeof(TimerFactory))]
    public class TimerFactory : ITimerFactory
    {
        public IThreadingTimer CreateThreadingTimer(Action callback, int delayInMilliseconds)
        {
            return new ThreadingTimer(callback, delayInMilliseconds);
        }

        public IThreadingTimer CreateThreadingTimer(Action callback, int delayInMilliseconds, int period)
        {
            return new ThreadingTimer(callback, delayInMilliseconds, period);
        }
    }
}
