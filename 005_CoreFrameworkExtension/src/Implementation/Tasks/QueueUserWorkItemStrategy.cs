/*
 * Runs a given action on a .NET thread-pool thread with UnsafeQueueUserWorkItem, which does not
 * flow the caller's ExecutionContext.
 */
using System.Threading;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Implementation.Tasks
{
    [Export(typeof(IQueueUserWorkItemStrategy))]
    public class QueueUserWorkItemStrategy : IQueueUserWorkItemStrategy
    {
        public void Execute(System.Action action)
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                action();
            }, null);
        }
    }
}
