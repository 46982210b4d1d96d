/*
 * Single-instance TaskScheduler that runs each queued task through the UI-thread dispatcher at
 * Middle priority, so task bodies and continuations scheduled on it execute on that dispatcher's
 * thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Tasks;

[Export(InstanceKind.SingleInstance, typeof(UIThreadTaskScheduler))]
public class UIThreadTaskScheduler : TaskScheduler
{
    private readonly IUIThreadDispatcher _uiThreadDispatcher;

    public UIThreadTaskScheduler(IUIThreadDispatcher uiThreadDispatcher)
    {
        _uiThreadDispatcher = uiThreadDispatcher;
    }

    protected override void QueueTask(Task task)
    {
        _uiThreadDispatcher.Execute(() => { TryExecuteTask(task); }, DispatcherPriority.Middle);
    }

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
    {
        return false;
    }

    /// <summary>
    /// The dispatcher owns the pending work, so no list of scheduled tasks is kept here.
    /// </summary>
    protected override IEnumerable<Task> GetScheduledTasks()
    {
        return [];
    }
}
