/*
 * Manages candidate root URLs: probes them against a relative URI, narrows the list, and passes
 * the best one to synchronous or asynchronous consumers.
 */
using System;
using System.Threading.Tasks;

namespace miriNex.Setup.Web
{
    public interface IBestRootUrlService
    {
        int RootUrlsCount { get; }
        
        Task ProbeRootUrls(string relativeUri);

        Task ExecuteWithBestRootUrl(Func<string, Task> rootUrlConsumer);

        void KeepOnlyRootUrls(string[] rootUrls);

        T UseBestRootUrl<T>(Func<string, T> rootUrlConsumer);
    }
}
