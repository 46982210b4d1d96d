using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Tasks
{
    public interface ITaskSequentialExecutor
    {
        /// <summary>
        /// Starts the job after every job passed before it has finished.
        /// </summary>
        Task ExecuteAsync(Func<IPublicCancellationToken, Task> getTask, IPublicCancellationToken cancellationToken);
    }
}
