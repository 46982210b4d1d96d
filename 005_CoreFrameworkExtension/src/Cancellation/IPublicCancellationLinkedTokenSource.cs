/*
 * Contract for a disposable cancellation source whose token can be cancelled through Cancel.
 */
using System;

namespace Core.Framework.Extension.Cancellation;

public interface IPublicCancellationLinkedTokenSource : IDisposable
{
    IPublicCancellationToken Token { get; }
    void Cancel();
}
