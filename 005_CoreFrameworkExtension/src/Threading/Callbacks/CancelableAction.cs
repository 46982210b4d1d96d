/*
 * Runs an action only if its token is not yet cancelled; the token is read once at call time, so a
 * later cancellation does not stop a running action.
 */
using System.Threading;

namespace Core.Framework.Extension.Threading.Callbacks;

public class CancelableAction
{
    private readonly Action            _action;
    private readonly CancellationToken _cancellationToken;

    public CancelableAction(Action action, CancellationToken cancellationToken)
    {
        _action = action;
        _cancellationToken = cancellationToken;
    }

    public void ExecuteIfNotCanceled()
    {
        if (_cancellationToken.IsCancellationRequested) return;

        _action();
    }
}
