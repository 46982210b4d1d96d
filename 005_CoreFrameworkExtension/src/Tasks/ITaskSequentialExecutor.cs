using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Tasks
{
    public interface ITaskSequentialExecutor
    {
        /// <summary>
        /// Runs the job on the main thread once every job passed before it has ended, whatever its
        /// outcome, so jobs run one at a time in call order; a job cancelled while queued is skipped.
        /// </summary>
        Task ExecuteAsync(Func<IPublicCancellationToken, Task> getTask, IPublicCancellationToken cancellationToken);
    }
}
