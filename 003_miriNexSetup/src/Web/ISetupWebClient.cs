/*
 * Fetches setup content by relative URI from a set of root URLs that can be probed and narrowed
 * down. Files and zips download asynchronously with cancellation, while text and length are
 * fetched synchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Progress;

namespace miriNex.Setup.Web
{
    public interface ISetupWebClient : IDisposable
    {
        int RootUrlsCount { get; }

        Task ProbeRootUrls(string relativeUri);

        void KeepOnlyRootUrls(string[] rootUrls);

        /// <summary>
        /// Progress reporting is optional here, unlike in DownloadZipAndValidate.
        /// </summary>
        Task DownloadFile(string relativeUri, string targetFile, CancellationToken cancellationToken,
            IActionProgress actionProgress = null);

        Task DownloadZipAndValidate(string relativeUri, string targetFolder, CancellationToken cancellationToken,
            IActionProgress actionProgress);

        Task DownloadZip(string relativeUri, string targetFolder, CancellationToken cancellationToken,
            IActionProgress actionProgress = null);

        string DownloadText(string relativeUri);

        /// <summary>
        /// Nullable, so a length may be unavailable.
        /// </summary>
        long? GetContentLength(string relativeUri);
    }
}
