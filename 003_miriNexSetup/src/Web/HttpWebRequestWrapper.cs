/*
 * Turns an HttpWebRequest's Begin/End response calls into a Task that yields the response body
 * stream. The continuation logs a failure by walking nested and aggregated exceptions recursively,
 * with a breadcrumb prefix. It then reads Result, so a failed request still surfaces its exception
 * to the awaiting caller.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Web
{
    public class HttpWebRequestWrapper
    {
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(HttpWebRequestWrapper));
        private readonly CancellationToken _cancellationToken;
        private readonly HttpWebRequest _innerRequest;

        public HttpWebRequestWrapper(
            HttpWebRequest innerRequest,
            CancellationToken cancellationToken)
        {
            _innerRequest = innerRequest;
            _cancellationToken = cancellationToken;
        }

        public string AbsoluteUri => _innerRequest.Address.AbsoluteUri;

        public Task<Stream> GetResponseStreamAsync()
        {
            // FromAsync wraps the Begin/End pair. The token only controls whether the continuation
            // gets scheduled; it is not passed to the request itself.
            return Task.Factory.FromAsync(_innerRequest.BeginGetResponse, _innerRequest.EndGetResponse, null)
                .ContinueWith(ContinuationFunction, _cancellationToken);
        }

        private Stream ContinuationFunction(Task<WebResponse> response)
        {
            var aggregateException = response.Exception;
            if (aggregateException != null)
            {
                Logger.Warn(aggregateException, "Error while trying to download " + _innerRequest.Address.AbsoluteUri);
                TryLogExtraInformation(aggregateException, "base");
            }

            // On a faulted task, Result rethrows as an AggregateException after logging, so the
            // returned task faults too.
            return response.Result.GetResponseStream();
        }

        /// <summary>
        /// Exceptions raised while logging are caught here and logged as warnings, so they do not
        /// propagate out of the diagnostics path.
        /// </summary>
        private void TryLogExtraInformation(Exception e, string comment)
        {
            try
            {
                Logger.Info(comment + "|Exception.Message: " + e.Message);

                // Status code and description are only read when the server answered with a
                // protocol error and a response object exists.
                if (e is WebException            webEx
                    && webEx.Status == WebExceptionStatus.ProtocolError
                    && webEx.Response                != null)
                {
                    Logger.Info(string.Format("{0}|Status code: {1}", comment, ((HttpWebResponse) webEx.Response).StatusCode));
                    Logger.Info(comment + "|Status description: " + ((HttpWebResponse) webEx.Response).StatusDescription);
                }

                if (e is AggregateException aggEx)
                {
                    foreach (var innerEx in aggEx.InnerExceptions)
                        TryLogExtraInformation(innerEx, string.Format("{0}->AggregatedItem({1})", comment, innerEx.GetHashCode()));
                }
                else
                {
                    if (e.InnerException == null) return;
                    Logger.Info("Processing InnerException");
                    TryLogExtraInformation(e.InnerException, string.Format("{0}->InnerException({1})", comment, e.InnerException.GetHashCode()));
                }
            }
            catch(Exception ex)
            {
                Logger.Warn(ex, ex.Message);
            }
        }
    }
}
