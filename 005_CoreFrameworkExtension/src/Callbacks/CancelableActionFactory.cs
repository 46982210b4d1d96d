/*
 * Factory that, on each call, wraps the given action and cancellation token in a new
 * CancelableActionWithTask.
 */
using System;
using System.Threading;
using Core.Framework.Extension.Threading.Callbacks;

namespace Core.Framework.Extension.Callbacks
{
    public class CancelableActionFactory : ICancelableActionFactory
    {
        public ICancelableActionWithTask Create(Action action, CancellationToken cancellationToken)
        {
            return new CancelableActionWithTask(action, cancellationToken);
        }
    }
}
