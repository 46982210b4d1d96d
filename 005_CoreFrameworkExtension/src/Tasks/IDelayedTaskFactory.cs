using System;
using System.Threading.Tasks;
using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Tasks
{
    public interface IDelayedTaskFactory
    {
        /// <summary>
        /// A task that completes after the delay, or ends cancelled when the token is cancelled
        /// first.
        /// </summary>
        Task Create(TimeSpan delay);

        Task Create(TimeSpan delay, IPublicCancellationToken cancellationToken);
    }
}
