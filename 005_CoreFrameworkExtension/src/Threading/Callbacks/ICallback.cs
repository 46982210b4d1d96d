/*
 * Contracts for an action that runs only if not canceled and exposes a Task, a factory pairing an
 * action with a cancellation token, and response callbacks, one of which also takes a command id.
 */
using System.Threading.Tasks;
using System;
using System.Threading;

namespace Core.Framework.Extension.Threading.Callbacks
{
    public interface ICancelableActionWithTask
    {
        Task Task { get; }

        Action Action { get; }

        void ExecuteIfNotCanceled();
    }

    public interface ICancelableActionFactory
    {
        ICancelableActionWithTask Create(Action action, CancellationToken cancellationToken);
    }

    public interface ICallbackWithCmdIdWrapper
    {
        void Invoke(object response, string cmdId);
    }

    public interface ICallbackWrapper
    {
        void Invoke(object response);
    }
}
