/*
 * Creates a new, unstarted StopwatchImplementation on each Create call, so separate callers never
 * share timing state.
 */
using Core.Autofac.Extension;
using Core.Framework.Extension.Time;

namespace Core.Framework.Extension.Implementation.Time
{
    [Export(typeof(IStopwatchFactory))]
    public sealed class StopwatchFactory : IStopwatchFactory
    {
        public IStopwatch Create()
        {
            return new StopwatchImplementation();
        }
    }
}
