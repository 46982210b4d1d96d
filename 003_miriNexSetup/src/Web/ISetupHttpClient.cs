/*
 * Asynchronous HTTP calls that return a body string, a status code or a stream, each bounded by a
 * timeout.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace miriNex.Setup.Web
{
    public interface ISetupHttpClient
    {
        Task<string> GetStringAsync(string requestUri, TimeSpan timeout);

        Task<HttpStatusCode> GetStatusCodeAsync(string requestUri, TimeSpan headersTimeout);

        /// <summary>
        /// Unlike the other two calls, this one also accepts a cancellation token.
        /// </summary>
        Task<Stream> GetStreamAsync(string requestUri, TimeSpan headersTimeout, CancellationToken cancellationToken);
    }
}
