using System;
using System.Threading;

namespace Core.Framework.Extension.Cancellation
{
    /// <summary>
    /// The side of a cancellation that consumers see: they can watch it, never cancel it.
    /// </summary>
    public interface IPublicCancellationToken
    {
        bool IsCanceled { get; }

        event Action Canceled;

        void ThrowIfCancellationRequested();

        CancellationToken SystemThreadingToken { get; }
    }

    public interface IPublicCancellationTokenRegistration : IDisposable
    {
    }
}
