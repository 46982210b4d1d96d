using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Tasks
{
    public interface ITaskSequentialExecutor
    {
        /// <summary>
        /// Runs the job on the main thread once the task returned for the job passed before it has
        /// ended, whatever its outcome; a job cancelled while queued ends its task at once.
        /// </summary>
        Task ExecuteAsync(Func<IPublicCancellationToken, Task> getTask, IPublicCancellationToken cancellationToken);
    }
}
