/*
 * These are the contracts for the owner's side of a cancellation. A private token can cancel, and
 * it exposes a watch-only public token and a framework CancellationToken for consumers. The
 * factory makes a token on its own, one whose thread use is checked by an IThreadAssert, or a
 * disposable source built over given public tokens. The manager holds a current token and offers
 * to cancel it and make a new one.
 */
using System;
using System.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation
{
    /// <summary>
    /// The owner's side of a cancellation; consumers get PublicToken.
    /// </summary>
    public interface IPrivateCancellationToken
    {
        IPublicCancellationToken PublicToken { get; }

        CancellationToken SystemThreadingToken { get; }

        bool IsCanceled { get; }

        void TryCancel();

        void Cancel();
    }

    public interface IPrivateCancellationTokenSource : IDisposable
    {
        IPublicCancellationToken PublicCancellationToken { get; }
    }

    public interface IPrivateCancellationTokenFactory
    {
        IPrivateCancellationToken Create();

        IPrivateCancellationToken Create(IThreadAssert threadAssert);

        IPrivateCancellationTokenSource Create(params IPublicCancellationToken[] tokens);

        IPrivateCancellationTokenSource Create(IThreadAssert threadAssert, params IPublicCancellationToken[] tokens);
    }

    public interface IPrivateCancellationTokenManager : IDisposable
    {
        IPrivateCancellationToken Token { get; }

        IPrivateCancellationToken TryCancelAndRecreate();
    }

    public interface IPrivateCancellationTokenManagerFactory
    {
        IPrivateCancellationTokenManager Create();
    }
}
