using System.Threading;
using Core.Framework.Extension.Exceptions;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation;

/// <summary>
/// Holds one replaceable private token; a cancel always swaps in a fresh token, so the manager
/// never stays cancelled.
/// </summary>
public class PrivateCancellationTokenManager : IPrivateCancellationTokenManager
{
    private readonly IThreadAssert _threadAssert;
    private readonly IPrivateCancellationTokenFactory _privateCancellationTokenFactory;
    private IPrivateCancellationToken _token;

    public PrivateCancellationTokenManager(IThreadAssert threadAssert, IPrivateCancellationTokenFactory privateCancellationTokenFactory)
    {
        _threadAssert = threadAssert;
        _privateCancellationTokenFactory = privateCancellationTokenFactory;
        // A token exists from construction on, so Token is never null before the first cancel.
        _token = _privateCancellationTokenFactory.Create(_threadAssert);
    }

    public IPrivateCancellationToken Token => _token;

    /// <summary>
    /// Attempts to cancel the current internal token and returns a new internal token to replace it.
    ///
    /// In a multi-threaded context, the token returned by Token property may be a token which has been cancelled
    /// after the previous token was cancelled and a new token was created in response to the cancellation.
    /// To avoid chasing a constantly changing token, call TryCancelAndRecreate() once at the top of the scope
    /// and capture the return value.  If the return value is not the new private token, you know that the
    /// scope was already canceled when this method was called.
    /// </summary>
    /// <returns>A private cancellation token to replace the current internal token</returns>
    public IPrivateCancellationToken TryCancelAndRecreate()
    {
        // The replacement is created before the swap, so there is no moment when _token refers to
        // a cancelled token with no successor.
        var newToken = _privateCancellationTokenFactory.Create(_threadAssert);
        // Exchange publishes the new token and returns the previous one in a single atomic step,
        // so each old token is cancelled by exactly one caller.
        Interlocked.Exchange(ref _token, newToken).TryCancel();
        // This rereads the field, so a concurrent call may already have replaced newToken; the doc
        // comment above relies on this.
        return _token.NotNull("private cancellation token");
    }

    public void Dispose()
    {
        // Only the current token is cancelled; earlier tokens were cancelled when they were
        // replaced.
        _token.TryCancel();
    }
}
