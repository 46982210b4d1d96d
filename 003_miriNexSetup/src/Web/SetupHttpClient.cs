/*
 * Sends GET requests with a per-call timeout enforced by a one-shot timer, since HttpClient's own
 * timeout is disabled. Each request gets a RequestScope holding a linked cancellation source and
 * that timer. SendAsync hands out a TaskCompletionSource task settled by either the response
 * continuation or the timer, whichever comes first, and the other path cleans up. The public
 * methods chain a continuation that takes the status code, the whole body as a string, or the body
 * as a stream. The first two release the response and scope themselves, while the stream path
 * hands them to ResponseOwningStream for the caller to dispose.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;
using Core.Framework.Extension.Exceptions;

namespace miriNex.Setup.Web
{
    public sealed class SetupHttpClient : ISetupHttpClient
    {
        /// <summary>
        /// Timeout.Infinite is -1, giving the -1 ms span that HttpClient and Timer treat as
        /// infinite; here it disables HttpClient's timeout and serves as the timer period.
        /// </summary>
        private static readonly TimeSpan NoTimeout = TimeSpan.FromMilliseconds(Timeout.Infinite);
        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(SetupHttpClient));

        private readonly HttpClient _client;

        public SetupHttpClient() : this(new HttpClientHandler())
        {
        }

        public SetupHttpClient(HttpMessageHandler messageHandler)
        {
            _client = new HttpClient(messageHandler)
            {
                Timeout = NoTimeout
            };
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public Task<string> GetStringAsync(string requestUri, TimeSpan timeout)
        {
            // ResponseContentRead makes SendAsync finish only after the body is buffered, so the
            // timeout covers downloading the body too.
            return SendAsync(CreateRequest(requestUri), HttpCompletionOption.ResponseContentRead, timeout, CancellationToken.None)
                .ContinueWith(ReadContentString, TaskScheduler.Default)
                .Unwrap();
        }

        public Task<HttpStatusCode> GetStatusCodeAsync(string requestUri, TimeSpan headersTimeout)
        {
            return SendAsync(CreateProbeRequest(requestUri), HttpCompletionOption.ResponseHeadersRead, headersTimeout, CancellationToken.None)
                .ContinueWith(TakeStatusCode, TaskScheduler.Default)
                .Unwrap();
        }

        public Task<Stream> GetStreamAsync(string requestUri, TimeSpan headersTimeout, CancellationToken cancellationToken)
        {
            return SendAsync(CreateRequest(requestUri), HttpCompletionOption.ResponseHeadersRead, headersTimeout, cancellationToken)
                .ContinueWith(ReadContentStream, TaskScheduler.Default)
                .Unwrap();
        }

        private static HttpRequestMessage CreateRequest(string requestUri)
        {
            return new HttpRequestMessage(HttpMethod.Get, requestUri);
        }

        private static HttpRequestMessage CreateProbeRequest(string requestUri)
        {
            HttpRequestMessage request = CreateRequest(requestUri);
            // Only probe requests send Cache-Control: no-cache, so caches must revalidate with the
            // server before answering.
            request.Headers.CacheControl = new CacheControlHeaderValue
            {
                NoCache = true
            };

            return request;
        }

        private static void AbandonRequest(TaskCompletionSource<SentRequest> pendingRequest, RequestScope requestScope, string requestUri)
        {
            // TrySetCanceled fails when CompleteRequest already settled the task, and then nothing
            // is cancelled. On success the caller sees a cancelled task at once, and cancelling
            // the token ends the pending HttpClient call, after which CompleteRequest disposes the
            // scope.
            if (!pendingRequest.TrySetCanceled())
            {
                return;
            }

            Logger.Info("The request to " + requestUri + " did not answer within its timeout and was abandoned.");
            requestScope.CancelOnTimeout();
        }

        private static void CompleteRequest(Task<HttpResponseMessage> responseTask, RequestScope requestScope, TaskCompletionSource<SentRequest> pendingRequest)
        {
            // If the timer still fires, whichever of TrySetCanceled and TrySetResult runs first
            // wins.
            requestScope.StopTimeout();

            if (responseTask.Status != TaskStatus.RanToCompletion)
            {
                PropagateFailure(responseTask, pendingRequest);
                requestScope.Dispose();

                return;
            }

            var sentRequest = new SentRequest(responseTask.Result, requestScope);
            // The timeout already cancelled the pending task, so nobody will receive this response
            // and it is released here.
            if (!pendingRequest.TrySetResult(sentRequest))
            {
                ReleaseRequest(sentRequest);
            }
        }

        private static void PropagateFailure(Task failedTask, TaskCompletionSource<SentRequest> pendingRequest)
        {
            // A task with no exception was cancelled, for example by the caller's token or the
            // timeout, so the pending task is cancelled too.
            AggregateException exception = failedTask.Exception;
            if (exception != null)
            {
                pendingRequest.TrySetException(exception.InnerExceptions);
            }
            else
            {
                pendingRequest.TrySetCanceled();
            }
        }

        private static Task<HttpStatusCode> TakeStatusCode(Task<SentRequest> requestTask)
        {
            if (requestTask.Status != TaskStatus.RanToCompletion)
            {
                return requestTask.FromFailure<HttpStatusCode>();
            }

            SentRequest sentRequest = requestTask.Result;
            HttpStatusCode statusCode = sentRequest.Response.StatusCode;
            ReleaseRequest(sentRequest);

            return statusCode.FromResult();
        }

        private static Task<string> ReadContentString(Task<SentRequest> requestTask)
        {
            if (requestTask.Status != TaskStatus.RanToCompletion)
            {
                return requestTask.FromFailure<string>();
            }

            SentRequest sentRequest = requestTask.Result;

            try
            {
                // EnsureSuccessStatusCode throws for non-success codes; the catch releases the
                // request and rethrows, which faults the task that Unwrap exposes.
                return sentRequest.Response.EnsureSuccessStatusCode().Content.ReadAsStringAsync()
                    .ContinueWith(readTask => TakeReadContent(readTask, sentRequest), TaskScheduler.Default);
            }
            catch (Exception)
            {
                ReleaseRequest(sentRequest);

                throw;
            }
        }

        private static string TakeReadContent(Task<string> readTask, SentRequest sentRequest)
        {
            // The string is already complete or failed, so the response and scope are released
            // before the outcome is inspected.
            ReleaseRequest(sentRequest);

            if (readTask.Status == TaskStatus.RanToCompletion)
            {
                return readTask.Result;
            }

            throw ReadFailure(readTask);
        }

        private static Task<Stream> ReadContentStream(Task<SentRequest> requestTask)
        {
            if (requestTask.Status != TaskStatus.RanToCompletion)
            {
                return requestTask.FromFailure<Stream>();
            }

            SentRequest sentRequest = requestTask.Result;

            try
            {
                return sentRequest.Response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync()
                    .ContinueWith(streamTask => OwnResponse(streamTask, sentRequest), TaskScheduler.Default);
            }
            catch (Exception)
            {
                ReleaseRequest(sentRequest);

                throw;
            }
        }

        private static Stream OwnResponse(Task<Stream> streamTask, SentRequest sentRequest)
        {
            if (streamTask.Status == TaskStatus.RanToCompletion)
            {
                // Ownership of the response and scope passes to the returned stream; the caller
                // releases them by disposing it.
                return new ResponseOwningStream(streamTask.Result, sentRequest.Response, sentRequest.Scope);
            }

            ReleaseRequest(sentRequest);

            throw ReadFailure(streamTask);
        }

        private static Exception ReadFailure(Task readTask)
        {
            AggregateException exception = readTask.Exception;

            // A read task with no exception was cancelled and becomes an
            // OperationCanceledException; otherwise the innermost exception is thrown instead of
            // the aggregate.
            return exception == null
                ? new OperationCanceledException("Reading the response body was cancelled.")
                : exception.GetBaseException();
        }

        private static void ReleaseRequest(SentRequest sentRequest)
        {
            sentRequest.Response.Dispose();
            sentRequest.Scope.Dispose();
        }

        private Task<SentRequest> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var requestScope = new RequestScope(request, cancellationToken);
            var pendingRequest = new TaskCompletionSource<SentRequest>();
            string requestUri = request.RequestUri.NotNull(nameof(request.RequestUri)).AbsoluteUri;

            try
            {
                // The timer is armed before sending, and the continuation runs on
                // TaskScheduler.Default rather than on a caller's context.
                requestScope.StartTimeout(timeout, () => AbandonRequest(pendingRequest, requestScope, requestUri));

                _client.SendAsync(request, completionOption, requestScope.Token)
                    .ContinueWith(responseTask => CompleteRequest(responseTask, requestScope, pendingRequest), TaskScheduler.Default);

                return pendingRequest.Task;
            }
            catch (Exception exception)
            {
                // A throw while arming or sending is returned as a faulted task after the scope is
                // released.
                requestScope.Dispose();

                return exception.FromException<SentRequest>();
            }
        }

        /// <summary>
        /// Pairs a response with the scope that must be disposed alongside it.
        /// </summary>
        private readonly struct SentRequest
        {
            public SentRequest(HttpResponseMessage response, RequestScope scope)
            {
                Response = response;
                Scope = scope;
            }

            public HttpResponseMessage Response { get; }

            public RequestScope Scope { get; }
        }

        private sealed class RequestScope : IDisposable
        {
            private readonly CancellationTokenSource _cancellationTokenSource;
            private readonly HttpRequestMessage _request;
            private Timer _timeoutTimer;

            public RequestScope(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                _request = request;
                // Linking lets both the caller's token and the timeout cancel the single token
                // that HttpClient observes.
                _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            }

            public CancellationToken Token => _cancellationTokenSource.Token;

            public void Dispose()
            {
                StopTimeout();
                _cancellationTokenSource.Dispose();
                _request.Dispose();
            }

            public void StartTimeout(TimeSpan timeout, Action onTimeout)
            {
                // Due time is the timeout and the period is infinite, so the callback runs at most
                // once.
                _timeoutTimer = new Timer(_ => onTimeout(), null, timeout, NoTimeout);
            }

            public void StopTimeout()
            {
                // Interlocked.Exchange lets CompleteRequest and Dispose both call this safely;
                // only the first caller gets the timer and disposes it.
                Interlocked.Exchange(ref _timeoutTimer, null)?.Dispose();
            }

            public void CancelOnTimeout()
            {
                try
                {
                    // Cancel runs registered callbacks synchronously and throws if the source is
                    // disposed; an exception escaping a timer callback would go unhandled, so it
                    // is logged instead.
                    _cancellationTokenSource.Cancel();
                }
                catch (Exception exception)
                {
                    Logger.Info(exception, "Cancelling a timed out request failed.");
                }
            }
        }
    }
}
