/*
 * Single-instance factory that builds a new CancelableActionWithTask on each call.
 */
using System.Threading;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Threading.Callbacks;

[Export(InstanceKind.SingleInstance, typeof(ICancelableActionFactory))]
public class CancelableActionFactory : ICancelableActionFactory
{
    public ICancelableActionWithTask Create(Action action, CancellationToken cancellationToken)
    {
        return new CancelableActionWithTask(action, cancellationToken);
    }
}
