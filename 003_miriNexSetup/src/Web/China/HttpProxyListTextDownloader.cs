/*
 * Downloads proxy list text through the injected HTTP client. A download that does not succeed is
 * logged and becomes a null result, so the returned task itself completes normally.
 */
using System;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web.China
{
    public sealed class HttpProxyListTextDownloader : IProxyListTextDownloader
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(HttpProxyListTextDownloader));

        private readonly ISetupHttpClient _httpClient;

        public HttpProxyListTextDownloader(ISetupHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public Task<string> DownloadAsync(string proxyListUrl, TimeSpan timeout)
        {
            // The continuation runs on the default scheduler whatever the download's outcome, so
            // faults and cancellations are absorbed here rather than surfacing to the caller.
            return _httpClient.GetStringAsync(proxyListUrl, timeout)
                .ContinueWith(downloadTask => GetProxyList(downloadTask, proxyListUrl),
                              TaskScheduler.Default);
        }

        private static string GetProxyList(Task<string> downloadTask, string proxyListUrl)
        {
            if (downloadTask.Status == TaskStatus.RanToCompletion)
            {
                return downloadTask.Result;
            }

            // Both faulted and cancelled downloads reach this point, so callers must treat null as
            // failure.
            Logger.InfoFailure(downloadTask, $"Download of the proxy list from {proxyListUrl} failed.");
            return null;
        }
    }
}
