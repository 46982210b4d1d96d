/*
 * Fetches a proxy list's text from a URL within a timeout.
 */
using System;
using System.Threading.Tasks;

namespace miriNex.Setup.Web.China
{
    public interface IProxyListTextDownloader
    {
        Task<string> DownloadAsync(string proxyListUrl, TimeSpan timeout);
    }
}
