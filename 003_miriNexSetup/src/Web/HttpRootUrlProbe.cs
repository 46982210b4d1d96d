using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Web;

/// <summary>
/// <see cref="IRootUrlProbe" /> implementation that times one request made by the
/// <see cref="IProbeRequestFactory" />. A request that fails, or is aborted at the timeout, gives
/// an unsuccessful result with its elapsed time.
/// </summary>
public sealed class HttpRootUrlProbe : IRootUrlProbe
{
    private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(HttpRootUrlProbe));

    private readonly IProbeRequestFactory _probeRequestFactory;

    public HttpRootUrlProbe(IProbeRequestFactory probeRequestFactory)
    {
        _probeRequestFactory = probeRequestFactory;
    }

    /// <inheritdoc />
    public Task<RootUrlProbeResult> ProbeAsync(string rootUrl, string relativeUri, TimeSpan timeout)
    {
        // The request blocks until it is answered, so each probe gets a thread of its own rather
        // than holding pool threads that the request itself needs.
        return Task.Factory.StartNew(() => Probe(rootUrl, relativeUri, timeout), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    private RootUrlProbeResult Probe(string rootUrl, string relativeUri, TimeSpan timeout)
    {
        IElapsedTimeSource elapsedTime = new StopwatchElapsedTimeSource();
        try
        {
            using var request = _probeRequestFactory.Create(rootUrl, relativeUri, (int) timeout.TotalMilliseconds);
            using var response = request.GetResponse();
            // The whole answer is read, so the time covers the fetch and not only its headers.
            using (var stream = response.GetResponseStream())
            {
                stream.CopyTo(Stream.Null);
            }

            return new RootUrlProbeResult(rootUrl, response.IsSuccessful, elapsedTime.ElapsedMilliseconds);
        }
        catch (Exception exception)
        {
            Logger.Info(exception, $"The probe of {rootUrl} failed.");

            return new RootUrlProbeResult(rootUrl, false, elapsedTime.ElapsedMilliseconds);
        }
    }
}
