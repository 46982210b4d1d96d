/*
 * Wraps a web request with a one-shot timer that aborts the request once the timeout elapses, so a
 * blocked GetResponse is cut off. Dispose stops the timer.
 */
using System;
using System.Net;
using System.Threading;
using JetBrains.Annotations;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web;

/// <summary>
/// <see cref="IProbeRequest" /> implementation that wraps the HTTP Web request
/// which is setup with allowed timeout.
/// </summary>
public sealed class HttpProbeRequest : IProbeRequest
{
    private static readonly ISetupLogger Logger =
            SetupLoggerFactory.GetClassLogger("HttpProbeRequest");

    private readonly HttpWebRequest _request;
    private readonly string _rootUrl;
    private readonly Timer _abortTimer;

    public HttpProbeRequest([NotNull] HttpWebRequest request,
            [NotNull] string rootUrl, int timeoutMilliseconds)
    {
        _request = request;
        _rootUrl = rootUrl;

        // The countdown starts in the constructor, not when GetResponse is called, and the
        // Infinite period makes it fire only once.
        _abortTimer = new Timer(_ => AbortRequest(), null,
                timeoutMilliseconds, Timeout.Infinite);
    }

    /// <inheritdoc />
    public IProbeResponse GetResponse()
    {
        return new HttpProbeResponse((HttpWebResponse) _request.GetResponse());
    }

    private void AbortRequest()
    {
        try
        {
            // A failed abort is logged rather than thrown, because nothing awaits the timer
            // callback.
            _request.Abort();
        }
        catch (Exception e)
        {
            Logger.Info(e, $"Aborting the timed out probe of {_rootUrl} failed.");
        }
    }

    public void Dispose()
    {
        _abortTimer.Dispose();
    }
}
