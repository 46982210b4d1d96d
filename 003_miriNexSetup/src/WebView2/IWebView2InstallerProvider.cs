/*
 * Supplies a WebView2 installer file path, cancellable and with progress; it is disposable.
 */
using System;
using System.Threading;
using miriNex.Setup.Progress;

namespace miriNex.Setup.WebView2
{
    public interface IWebView2InstallerProvider : IDisposable
    {
        string GetInstallerPath(CancellationToken cancellationToken, IActionProgress actionProgress);
    }
}
