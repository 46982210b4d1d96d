/*
 * Supplies two TaskScheduler instances: one for the main thread and one for the thread pool.
 */
using System.Threading.Tasks;

namespace Core.Framework.Extension.Tasks
{
    public interface ITaskSchedulersProvider
    {
        TaskScheduler MainThread { get; }

        TaskScheduler ThreadPool { get; }
    }
}
