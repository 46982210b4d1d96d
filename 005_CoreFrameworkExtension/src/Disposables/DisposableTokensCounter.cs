/*
 * Tracks outstanding tokens handed out by CreateToken and raises LastTokenDisposed when disposing
 * one empties the set. Each token only refers back to its counter and removes itself when
 * disposed, so the counter knows whether any token is still live.
 */
using System;
using System.Collections.Generic;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Disposables
{
    public class DisposableTokensCounter
    {
        /// <summary>
        /// DisposableToken does not override Equals, so each token counts once by reference
        /// identity.
        /// </summary>
        private readonly HashSet<IDisposable> _tokens = new HashSet<IDisposable>();

        public bool HasUndisposedTokens
        {
            get { return _tokens.Count > 0; }
        }

        public event Action LastTokenDisposed;

        public IDisposable CreateToken()
        {
            var token = new DisposableToken(this);
            _tokens.Add(token);
            return token;
        }

        /// <summary>
        /// Disposing the same token again removes nothing, so the event does not fire again.
        /// </summary>
        private void RemoveToken(IDisposable token)
        {
            // After the set empties, new tokens can be created and the event fires again when they
            // are all disposed.
            if (_tokens.Remove(token) && _tokens.Count == 0)
            {
                LastTokenDisposed.Raise();
            }
        }

        private class DisposableToken : IDisposable
        {
            private readonly DisposableTokensCounter _counter;

            public DisposableToken(DisposableTokensCounter counter)
            {
                _counter = counter;
            }

            public void Dispose()
            {
                _counter.RemoveToken(this);
            }
        }
    }
}
