/*
 * Builds deferred events. Every Create overload ends up in the three-argument one, with the
 * scheduled tick count defaulting to 1 and the priority to Normal. That overload constructs a
 * DeferredEvent from the injected main-thread timer factory and the fixed MaxIdleTick, so the
 * factory keeps no other state.
 */
using System;

using Core.Autofac.Extension;
using Core.Framework.Extension.Implementation.Threading.Timers;
using Core.Framework.Extension.Threading;
using Core.Framework.Extension.Threading.Timers;

namespace Core.Framework.Extension.Implementation.Threading {

    [Export(InstanceKind.Default, typeof(IDeferredEventsFactory))]
    public class DeferredEventsFactory : IDeferredEventsFactory {

        private readonly IMainThreadTimerFactory _timerFactory;

        public DeferredEventsFactory(IMainThreadTimerFactory timerFactory) {
            this._timerFactory = timerFactory;
        }

        public IDeferredEvent Create(TimeSpan minDelay, int maxScheduledTickCount) {
            return this.Create(minDelay, maxScheduledTickCount, TimerPriority.Normal);
        }

        public IDeferredEvent Create(TimeSpan delay) {
            return this.Create(delay, 1);
        }

        public IDeferredEvent Create(TimeSpan delay, TimerPriority timerPriority) {
            return this.Create(delay, 1, timerPriority);
        }

        public IDeferredEvent Create(TimeSpan minDelay, int maxScheduledTickCount, TimerPriority timerPriority) {
            return new DeferredEvent(minDelay, maxScheduledTickCount, DeferredEventsFactory.MaxIdleTick, timerPriority, this._timerFactory);
        }
        /// <summary>
        /// Passed unchanged as the idle tick value to each DeferredEvent created here.
        /// </summary>
        public const int MaxIdleTick = 10;
    }
}
