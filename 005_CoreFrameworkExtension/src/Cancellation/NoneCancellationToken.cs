/*
 * Null-object public token that can never be canceled: handlers attached to Canceled are dropped
 * and ThrowIfCancellationRequested does nothing.
 */
using System;
using System.Threading;

namespace Core.Framework.Extension.Cancellation
{
    internal class NoneCancellationToken : IPublicCancellationToken
    {
        /// <summary>
        /// Getter-only and never assigned, so always false.
        /// </summary>
        public bool IsCanceled { get; }
        
        public event Action? Canceled
        {
            add { }
            remove { }
        }

        public void ThrowIfCancellationRequested()
        {
        }
        
        public CancellationToken SystemThreadingToken { get; } = CancellationToken.None;
    }
}
