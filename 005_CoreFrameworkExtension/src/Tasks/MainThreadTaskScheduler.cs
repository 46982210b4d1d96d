/*
 * TaskScheduler that hands each queued task to the main-thread dispatcher at Middle priority, so
 * tasks started on it run on the dispatcher's thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Tasks;

public class MainThreadTaskScheduler : TaskScheduler
{
    private readonly IMainThreadDispatcher _mainThreadDispatcher;

    public MainThreadTaskScheduler(IMainThreadDispatcher mainThreadDispatcher)
    {
        _mainThreadDispatcher = mainThreadDispatcher;
    }

    protected override void QueueTask(Task task)
    {
        _mainThreadDispatcher.Execute(() => { TryExecuteTask(task); }, DispatcherPriority.Middle);
    }

    /// <summary>
    /// False forbids inline runs, even on the dispatcher thread itself.
    /// </summary>
    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
    {
        return false;
    }

    protected override IEnumerable<Task> GetScheduledTasks()
    {
        return [];
    }
}
