/*
 * Builds two schedulers once, at construction: the default thread-pool scheduler and one that
 * posts tasks through the main-thread dispatcher.
 */
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Tasks;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Implementation.Tasks
{
    [Export(typeof(ITaskSchedulersProvider))]
    public class TaskSchedulersProvider : ITaskSchedulersProvider
    {
        public TaskSchedulersProvider(IMainThreadDispatcher mainThreadDispatcher)
        {
            ThreadPool = TaskScheduler.Default;
            // This single instance is shared by every consumer of MainThread.
            MainThread = new ThreadDispatcherTaskScheduler(mainThreadDispatcher);
        }

        public TaskScheduler MainThread { get; }
        public TaskScheduler ThreadPool { get; }
    }
}
