/*
 * Defers an action and runs it only if the token is not cancelled at the moment of the call; a
 * later cancellation does not stop an action already running.
 */
using System;
using System.Threading;

namespace Core.Framework.Extension.Callbacks;

public class CancelableAction
{
    private readonly Action _action;
    private readonly CancellationToken _cancellationToken;

    public CancelableAction(Action action, CancellationToken cancellationToken)
    {
        _action = action;
        _cancellationToken = cancellationToken;
    }

    public void ExecuteIfNotCanceled()
    {
        if (_cancellationToken.IsCancellationRequested)
        {
            return;
        }
        _action();
    }
}
