/*
 * Returns a new TimerSession for the given dispatcher on each call; DispatcherTimer asks for one
 * each time it starts.
 */
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Implementation.Threading.Timers
{
    [Export(typeof(ITimerSessionFactory))]
    public class TimerSessionFactory : ITimerSessionFactory
    {
        public ITimerSession Create(IThreadDispatcher threadDispatcher)
        {
            return new TimerSession(threadDispatcher);
        }
    }
}
