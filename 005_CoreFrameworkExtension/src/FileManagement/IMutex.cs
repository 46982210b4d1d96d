/*
 * Abstracts a disposable mutex handle with untimed and timed waits and an explicit release.
 */
using System;

namespace Core.Framework.Extension.FileManagement
{
    public interface IMutex : IDisposable
    {
        bool WaitOne();
        bool WaitOne(TimeSpan timeout);
        bool WaitOne(int millisecondsTimeout);
        void ReleaseMutex();
    }
}
