using System;
using System.Threading;

namespace Core.Framework.Extension.Disposables
{
    /// <summary>
    /// Runs its action on the first Dispose only.
    /// </summary>
    public sealed class RelayDisposable : IDisposable
    {
        private Action _dispose;

        public RelayDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _dispose, null)?.Invoke();
        }
    }
}
