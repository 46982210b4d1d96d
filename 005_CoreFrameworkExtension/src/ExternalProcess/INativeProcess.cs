/*
 * A disposable native process exposing its id, handle, exit state and code, an Exited event
 * carrying an int, and Kill.
 */
using System;

namespace Core.Framework.Extension.ExternalProcess
{
    public interface INativeProcess : IDisposable
    {
        int Id { get; }

        IntPtr Handle { get; }

        bool HasExited { get; }

        int ExitCode { get; }

        event Action<int> Exited;

        void Kill();
    }
}
