/*
 * Creates a new SystemTimerWrapper around a System.Threading.Timer on each call; the int overload
 * takes milliseconds, with Timeout.Infinite (-1) meaning disarmed.
 */
using System;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    [Export(typeof(ISystemTimersFactory))]
    public class SystemTimersFactory : ISystemTimersFactory
    {
        public ISystemTimer Create(Action callback, int dueTime, int period)
        {
            return new SystemTimerWrapper(callback, dueTime, period);
        }

        public ISystemTimer Create(Action callback, TimeSpan dueTime, TimeSpan period)
        {
            return new SystemTimerWrapper(callback, dueTime, period);
        }
    }
}
