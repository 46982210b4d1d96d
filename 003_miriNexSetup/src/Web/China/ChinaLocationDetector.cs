/*
 * Decides whether the machine is in China by downloading a proxy list, picking out its force-ip
 * proxy hosts and probing each of them for a connections response. IsInChinaAsync chains the steps
 * as continuations on the default scheduler: download, parse into host strings, resolve host names
 * to addresses, then probe every distinct address or name at once. Most stages turn a failed or
 * cancelled predecessor into a logged fallback value instead of passing the exception on. The
 * result is true if any probe answered, false if the url is unset, the list has no force-ip proxy
 * or no probe answered, and null if the list or any probe host could not be obtained.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web.China
{
    /// <summary>
    /// Detects whether the machine is located in China by probing the force ip
    /// proxies registered in the proxy list.
    /// </summary>
    public sealed class ChinaLocationDetector : IChinaLocationDetector
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger("ChinaLocationDetector");

        /// <summary>
        /// The list download gets up to 10 seconds; each probe host gets 5 seconds, which the probe
        /// passes to each of its requests.
        /// </summary>
        private static readonly TimeSpan ProxyListDownloadTimeout = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(5);

        private readonly IHostAddressResolver _hostAddressResolver;
        private readonly IProxyConnectionsProbe _proxyConnectionsProbe;
        private readonly string _proxyListUrl;
        private readonly IProxyListTextDownloader _proxyListTextDownloader;

        /// <summary>
        /// Creates a china location detector.
        /// </summary>
        /// <param name="proxyListUrl">The url of the proxy list, can be null or empty in which
        /// case the location cannot be detected and <c>false</c> is returned.</param>
        /// <param name="proxyListTextDownloader">Downloads the text behind the proxy list url.</param>
        /// <param name="hostAddressResolver">Resolves host names into ip addresses.</param>
        /// <param name="proxyConnectionsProbe">Probes a force ip proxy for its connections.</param>
        public ChinaLocationDetector(string proxyListUrl, IProxyListTextDownloader proxyListTextDownloader,
            IHostAddressResolver hostAddressResolver, IProxyConnectionsProbe proxyConnectionsProbe)
        {
            _proxyListUrl = proxyListUrl;
            _proxyListTextDownloader = proxyListTextDownloader;
            _hostAddressResolver = hostAddressResolver;
            _proxyConnectionsProbe = proxyConnectionsProbe;
        }

        /// <summary>
        /// Detects whether the machine is located in China.
        /// Returns <c>true</c> when any of the probed hosts exposes a connections endpoint,
        /// <c>false</c> when the proxy list has no force ip proxy or none of them answered,
        /// returns <c>null</c> when the location cannot be determined.
        /// </summary>
        public Task<bool?> IsInChinaAsync()
        {
            var proxyListUrl = _proxyListUrl;

            // An unset url is reported as false, not as unknown, so callers get the same answer as
            // for a list without any force-ip proxy.
            if (string.IsNullOrEmpty(proxyListUrl))
            {
                Logger.Info("The proxy list url is not configured, the China location detection is skipped.");
                return ((bool?)false).FromResult();
            }

            // Unwrap flattens the Task<Task<bool?>> made by the second continuation; these
            // continuations run even when the download faults or is cancelled, which is why each
            // one checks its antecedent's status.
            return _proxyListTextDownloader.DownloadAsync(proxyListUrl, ProxyListDownloadTimeout)
                .ContinueWith(ParseForceIpHosts, TaskScheduler.Default)
                .ContinueWith(ProbeForceIpHostsAsync, TaskScheduler.Default)
                .Unwrap();
        }

        private static string[] ParseForceIpHosts(Task<string> downloadTask)
        {
            // A faulted or cancelled download and a completed download with null text both give
            // null, which the next step reports as an unknown location rather than false.
            if (downloadTask.Status == TaskStatus.RanToCompletion)
            {
                var proxyListText = downloadTask.Result;

                return proxyListText == null
                    ? null
                    : ForceIpProxyListParser.ParseForceIpHosts(proxyListText);
            }

            Logger.InfoFailure(downloadTask, "The download of the proxy list did not complete.");

            return null;
        }

        private static bool? HasAnyProbeResponded(Task<bool>[] probeTasks)
        {
            // ContinueWhenAll ensures every probe task has finished here, so Array.Exists only
            // reads results; it stops at the first true, and the answer is never null.
            var isInChina = Array.Exists(probeTasks, HasProbeResponded);

            Logger.Info($"Probing of the force ip proxies completed, in China: {isInChina}.");

            return isInChina;
        }

        private static bool HasProbeResponded(Task<bool> probeTask)
        {
            // A faulted or cancelled probe counts as no response, so one broken host cannot fail
            // the whole detection.
            if (probeTask.Status == TaskStatus.RanToCompletion)
            {
                return probeTask.Result;
            }

            Logger.InfoFailure(probeTask, "Probing of a force ip proxy did not complete.");

            return false;
        }

        private Task<bool?> ProbeForceIpHostsAsync(Task<string[]> parseTask)
        {
            // A null array means the list could not be obtained, while an empty array means it was
            // read but held no force-ip proxies; the two lead to null and false.
            var forceIpHosts = parseTask.Result;

            if (forceIpHosts == null)
            {
                Logger.Info("The proxy list could not be obtained, whether the machine is located in China stays unknown.");
                return ((bool?)null).FromResult();
            }

            if (forceIpHosts.Length == 0)
            {
                Logger.Info("The proxy list does not contain any force ip proxy, China is not detected.");
                return ((bool?)false).FromResult();
            }

            // Every host's resolution runs concurrently, and probing starts only once all of them
            // have finished.
            return Task.Factory.ContinueWhenAll(
                forceIpHosts.Select(GetProbeHostsAsync).ToArray(),
                ProbeHostsAsync)
                .Unwrap();
        }

        private Task<string[]> GetProbeHostsAsync(string forceIpHost)
        {
            // IP literals are probed as given; host names are resolved so that both their
            // addresses and the name itself get probed.
            var isIpAddress = IPAddress.TryParse(forceIpHost, out _);

            return isIpAddress
                ? new[] { forceIpHost }.FromResult()
                : _hostAddressResolver.ResolveAsync(forceIpHost)
                    .ContinueWith(resolveTask => GetProbeHosts(resolveTask, forceIpHost), TaskScheduler.Default);
        }

        private static string[] GetProbeHosts(Task<string[]> resolveTask, string forceIpHost)
        {
            if (resolveTask.Status == TaskStatus.RanToCompletion)
            {
                // Resolved addresses come first and the name last, e.g. a name resolving to two
                // addresses yields three probe hosts.
                return resolveTask.Result.Concat(new[] { forceIpHost }).ToArray();
            }

            Logger.InfoFailure(resolveTask, $"Unable to resolve {forceIpHost}, the host name itself is probed.");

            return new[] { forceIpHost };
        }

        private Task<bool?> ProbeHostsAsync(Task<string[]>[] probeHostTasks)
        {
            // Only completed resolutions contribute, and duplicates are dropped ignoring case, so
            // two proxies sharing an address, or a name listed twice, are probed once.
            var probeHosts = Array.FindAll(probeHostTasks, probeHostTask => probeHostTask.Status == TaskStatus.RanToCompletion)
                .SelectMany(probeHostTask => probeHostTask.Result)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            // Null rather than false, because no host could be probed at all.
            if (probeHosts.Length == 0)
            {
                Logger.Info("None of the force ip proxies could be resolved to a host to probe, the location stays unknown.");
                return ((bool?)null).FromResult();
            }

            Logger.Info($"Probing {probeHosts.Length} force ip proxy hosts.");

            return Task.Factory.ContinueWhenAll(
                probeHosts.Select(ProbeHostAsync).ToArray(),
                HasAnyProbeResponded);
        }

        private Task<bool> ProbeHostAsync(string probeHost)
        {
            return _proxyConnectionsProbe.HasRespondedWithConnectionsAsync(probeHost, ProbeTimeout);
        }
    }
}
