/*
 * A shared IDisposable that does nothing; the private constructor makes Instance the only object.
 */
using System;

namespace Core.Framework.Extension.Disposables
{
    public sealed class EmptyDisposable : IDisposable
    {
        public static readonly EmptyDisposable Instance = new();

        private EmptyDisposable()
        {
        }

        public void Dispose()
        {
        }
    }
}
