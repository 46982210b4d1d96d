/*
 * Creates delay tasks through TaskExtensions.Delay. The form without a token passes
 * PublicCancellationToken.None. The other form passes the caller's token, so that delay can be
 * cancelled.
 */
using System;
using System.Threading.Tasks;
using Core.Autofac.Extension;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Tasks
{
    [Export(typeof(IDelayedTaskFactory))]
    public class DelayedTaskFactory : IDelayedTaskFactory
    {
        public Task Create(TimeSpan delay)
        {
            return TaskExtensions.Delay(delay, PublicCancellationToken.None);
        }

        public Task Create(TimeSpan delay, IPublicCancellationToken cancellationToken)
        {
            return TaskExtensions.Delay(delay, cancellationToken);
        }
    }
}
