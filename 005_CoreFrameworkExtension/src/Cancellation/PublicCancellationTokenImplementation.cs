using System;
using System.Threading;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation
{
    /// <summary>
    /// A public token over a framework token: Canceled is raised by the framework token's
    /// cancellation, and handlers are added and removed on the thread the assert accepts.
    /// </summary>
    public class PublicCancellationTokenImplementation : IPublicCancellationToken
    {
        private readonly IThreadAssert _threadAssert;
        private Action _canceled;

        public PublicCancellationTokenImplementation(IThreadAssert threadAssert, CancellationToken systemThreadingToken)
        {
            _threadAssert = threadAssert;
            SystemThreadingToken = systemThreadingToken;
            systemThreadingToken.Register(() => _canceled?.Invoke());
        }

        public CancellationToken SystemThreadingToken { get; }

        public bool IsCanceled => SystemThreadingToken.IsCancellationRequested;

        public event Action Canceled
        {
            add
            {
                _threadAssert.AssertThread();
                _canceled += value;
            }
            remove
            {
                _threadAssert.AssertThread();
                _canceled -= value;
            }
        }

        public void ThrowIfCancellationRequested()
        {
            SystemThreadingToken.ThrowIfCancellationRequested();
        }
    }
}
