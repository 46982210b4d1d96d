/*
 * Installs WebView2 with cancellation and progress, and reports whether it is installed and which
 * version.
 */
using System;
using System.Threading;
using miriNex.Setup.Progress;

namespace miriNex.Setup.WebView2
{
    public interface IWebView2Installer
    {
        void Install(CancellationToken cancellationToken, IActionProgress actionProgress);

        bool IsInstalled();

        Version GetInstalledVersion();
    }
}
