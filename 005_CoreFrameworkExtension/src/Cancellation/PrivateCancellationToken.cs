/*
 * Owner side of a cancellation pair. It wraps a CancellationTokenSource, exposes that source's
 * token to system APIs, and hands consumers a public token built on the same token. Cancel must
 * run where the injected thread assert allows. It marks the instance canceled, then cancels and
 * disposes the source, so a second call only logs an error.
 */
using System.Threading;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Threading.Asserts;
using Core.Framework.Extension.Exceptions;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Cancellation
{
    public class PrivateCancellationToken : IPrivateCancellationToken
    {
        private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(PrivateCancellationToken));

        private readonly IThreadAssert _threadAssert;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly PublicCancellationTokenImplementation _publicToken;

        public PrivateCancellationToken(IThreadAssert threadAssert)
        {
            _threadAssert = threadAssert;
            _cancellationTokenSource = new CancellationTokenSource();
            SystemThreadingToken = _cancellationTokenSource.Token;
            _publicToken = new PublicCancellationTokenImplementation(threadAssert, SystemThreadingToken);
        }

        public IPublicCancellationToken PublicToken => _publicToken;

        public CancellationToken SystemThreadingToken { get; }
        
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Checks IsCanceled before calling Cancel, so a repeated call returns quietly without the
        /// error log. Unlike Cancel, it also skips the thread assert once already canceled.
        /// </summary>
        public void TryCancel()
        {
            if (!IsCanceled)
            {
                Cancel();
            }
        }
        
        public void Cancel()
        {
            AssertThread();
            
            if (IsCanceled)
            {
                Logger.Error("CancellationToken is already disposed");
                return;
            }

            IsCanceled = true;
            
            _cancellationTokenSource.CancelAndDispose();
        }

        private void AssertThread()
        {
            _threadAssert.AssertThread();
        }
    }
}
