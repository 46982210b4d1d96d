/*
 * Pairs a CancellationTokenSource with the public token given to consumers; Token and
 * PublicCancellationToken return the same object. Cancel and Dispose forward to the source, so
 * calling Cancel after Dispose throws ObjectDisposedException. The public token arrives already
 * built, and nothing here links it to the source.
 */
using System.Threading;
using Autofac;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Cancellation;

public class PrivateCancellationTokenSource : IPrivateCancellationTokenSource, IPublicCancellationLinkedTokenSource
{
    public IPublicCancellationToken Token => PublicCancellationToken;

    public IPublicCancellationToken PublicCancellationToken { get; }
    private readonly CancellationTokenSource _cancellationTokenSource;

    public PrivateCancellationTokenSource(CancellationTokenSource cancellationTokenSource, IPublicCancellationToken publicCancellationToken)
    {
        _cancellationTokenSource = cancellationTokenSource;
        PublicCancellationToken = publicCancellationToken;
    }

    public void Cancel()
    {
        _cancellationTokenSource.Cancel();
    }

    public void Dispose()
    {
        _cancellationTokenSource.Dispose();
    }
}
