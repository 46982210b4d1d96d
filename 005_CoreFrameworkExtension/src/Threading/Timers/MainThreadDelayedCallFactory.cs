/*
 * A container-registered factory that builds delayed calls. It hands each one the shared
 * main-thread timer factory, so callers only supply the action and the delay.
 */
using System;
using Core.Autofac.Extension;
using Core.Framework.Extension.Implementation.Threading.Timers;

namespace Core.Framework.Extension.Threading.Timers
{
    [Export(InstanceKind.DependencyInjectionFrameworkManaged, typeof(IMainThreadDelayedCallFactory))]
    public class MainThreadDelayedCallFactory : IMainThreadDelayedCallFactory
    {
        private readonly IMainThreadTimerFactory _mainThreadTimerFactory;

        public MainThreadDelayedCallFactory(IMainThreadTimerFactory mainThreadTimerFactory)
        {
            _mainThreadTimerFactory = mainThreadTimerFactory;
        }

        public IMainThreadDelayedCall Create(Action action, TimeSpan delayInterval)
        {
            // Each call builds a new instance, and that instance's constructor creates its timer
            // at once rather than on first use.
            return new MainThreadDelayedCall(_mainThreadTimerFactory, action, delayInterval);
        }
    }
}
