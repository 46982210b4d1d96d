/*
 * Probes one host for a valid connections response: it requests http on port 9444 first and, only
 * if that gives no valid answer and the host is a name rather than an IP literal, requests https
 * on port 9443. Each response body is judged by ProxyConnectionsValidator, and faulted, cancelled
 * or unbuildable requests all count as false, so these failures reach the caller as false instead
 * of as an exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web.China
{
    /// <summary>
    /// Validates a force ip proxy by requesting its connections endpoint over http, falling
    /// back to https when the http request does not answer.
    /// </summary>
    public sealed class HttpProxyConnectionsProbe : IProxyConnectionsProbe
    {
        private const int HttpPort = 9444;
        private const int HttpsPort = 9443;
        private const string ConnectionsResourceName = "connections";

        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger("HttpProxyConnectionsProbe");

        private readonly ISetupHttpClient _httpClient;

        /// <summary>
        /// Creates an http proxy connections probe.
        /// </summary>
        /// <param name="httpClient">The http client used to send the probe requests.</param>
        public HttpProxyConnectionsProbe(ISetupHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Asynchronously checks whether the host answers with a valid connections response,
        /// first over http and then, when that does not succeed, over https.
        /// </summary>
        public Task<bool> HasRespondedWithConnectionsAsync(string host, TimeSpan timeout)
        {
            return HasRespondedAtAsync(BuildConnectionsUri(Uri.UriSchemeHttp, host, HttpPort), timeout)
                .ContinueWith(httpProbeTask => ProbeOverHttpsWhenNeeded(httpProbeTask, host, timeout),
                    TaskScheduler.Default)
                .Unwrap();
        }

        private static string? BuildConnectionsUri(string scheme, string host, int port)
        {
            var formingHost = host.Contains(":") ? "[" + host + "]" : host;
            var uri = scheme + "://" + formingHost + ":" + port.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + ConnectionsResourceName;

            if (Uri.TryCreate(uri, UriKind.Absolute, out _))
            {
                return uri;
            }

            Logger.Info($"[BPA] The force ip proxy host '{host}' does not form a valid uri, it is not probed.");

            return null;
        }

        private static bool IsValidResponse(Task<string?> probeTask, string connectionsUri)
        {
            // Only a completed request is validated; the validator decides on the body text, which
            // the type allows to be null.
            if (probeTask.Status == TaskStatus.RanToCompletion)
            {
                var hasResponded = ProxyConnectionsValidator.IsValid(probeTask.Result);

                Logger.Info($"[BPA] Probe of {connectionsUri} answered with {(hasResponded ? "a" : "no")} connections response.");

                return hasResponded;
            }

            Logger.InfoFailure(probeTask, $"Probe of {connectionsUri} failed.");

            return false;
        }

        private Task<bool> ProbeOverHttpsWhenNeeded(Task<bool> httpProbeTask, string host, TimeSpan timeout)
        {
            // A valid http answer ends the probe; https is tried only after an http failure or an
            // invalid response.
            if (httpProbeTask.Result)
            {
                return httpProbeTask;
            }

            var isIpAddress = IPAddress.TryParse(host, out _);

            if (isIpAddress)
            {
                Logger.Info($"[BPA] The force ip proxy host '{host}' is an ip address, its https probe is skipped because no certificate can match it.");
                return httpProbeTask;
            }

            // The https outcome replaces the http one, so from here on it alone decides the
            // result.
            return HasRespondedAtAsync(BuildConnectionsUri(Uri.UriSchemeHttps, host, HttpsPort), timeout);
        }

        private Task<bool> HasRespondedAtAsync(string? connectionsUri, TimeSpan timeout)
        {
            // An unbuildable uri yields an already completed false task without sending any
            // request.
            if (connectionsUri == null)
            {
                return false.FromResult();
            }

            // The continuation runs whatever the request's outcome, and IsValidResponse turns
            // faults and cancellations into false.
            return _httpClient.GetStringAsync(connectionsUri!, timeout)
                .ContinueWith(probeTask => IsValidResponse(probeTask, connectionsUri), TaskScheduler.Default);
        }
    }
}
