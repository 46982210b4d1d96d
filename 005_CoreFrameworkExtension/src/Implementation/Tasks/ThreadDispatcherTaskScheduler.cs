/*
 * Adapts a thread dispatcher to TaskScheduler, so tasks scheduled with it run through the
 * dispatcher's queue at Middle priority.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Implementation.Tasks
{
    public class ThreadDispatcherTaskScheduler : TaskScheduler
    {
        private readonly IThreadDispatcher _threadDispatcher;

        public ThreadDispatcherTaskScheduler(IThreadDispatcher threadDispatcher)
        {
            _threadDispatcher = threadDispatcher;
        }

        protected override void QueueTask(Task task)
        {
            // The dispatch itself cannot be cancelled; TryExecuteTask returns false for a task
            // that was already cancelled or run.
            _threadDispatcher.ExecuteAsync(() => TryExecuteTask(task), DispatcherPriority.Middle, PublicCancellationToken.None);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Returning false forbids inline execution, so a task always goes through QueueTask,
            // even when the caller is already on the dispatcher thread.
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return Enumerable.Empty<Task>();
        }
    }
}
