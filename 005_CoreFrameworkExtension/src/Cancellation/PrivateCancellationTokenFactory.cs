/*
 * Creates owner-side cancellation tokens and sources, defaulting the thread check to a new
 * CurrentThreadAssert when none is given. A source built from input tokens is cancelled as soon as
 * any input's system token is cancelled. The returned source pairs the CancellationTokenSource
 * with a public token that wraps its token.
 */
using System.Linq;
using System.Threading;
using Core.Autofac.Extension;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Cancellation
{
    [Export(InstanceKind.PerDependency, typeof(IPrivateCancellationTokenFactory), typeof(IPublicCancellationLinkedTokenSourceFactory))]
    public class PrivateCancellationTokenFactory : IPrivateCancellationTokenFactory, IPublicCancellationLinkedTokenSourceFactory
    {
        public IPrivateCancellationToken Create()
        {
            return Create(new CurrentThreadAssert());
        }

        public IPrivateCancellationToken Create(IThreadAssert threadAssert)
        {
            return new PrivateCancellationToken(threadAssert);
        }
        
        public IPrivateCancellationTokenSource Create(params IPublicCancellationToken[] tokens)
        {
            return Create(new CurrentThreadAssert(), tokens);
        }
        
        public IPrivateCancellationTokenSource Create(IThreadAssert threadAssert, params IPublicCancellationToken[] tokens)
        {
            // Only the system tokens are linked, so Canceled handlers of the inputs are not
            // forwarded. Linking needs at least one token, so no tokens give a plain source.
            var source = tokens.Length == 0
                ? new CancellationTokenSource()
                : CancellationTokenSource.CreateLinkedTokenSource(tokens.Select(t => t.SystemThreadingToken).ToArray());
            // Consumers get this public wrapper of the new source's token, checked with the same
            // thread assert as the source.
            var newPublic = PublicCancellationToken.From(source.Token, threadAssert);
            return new PrivateCancellationTokenSource(source, newPublic);
        }

        /// <summary>
        /// Explicit implementation for the linked-source interface. It reuses the params overload
        /// and casts the result, which holds because that overload always returns a
        /// PrivateCancellationTokenSource.
        /// </summary>
        IPublicCancellationLinkedTokenSource IPublicCancellationLinkedTokenSourceFactory.Create(params IPublicCancellationToken[] tokens)
        {
            return (PrivateCancellationTokenSource)Create(tokens);
        }
    }
}
