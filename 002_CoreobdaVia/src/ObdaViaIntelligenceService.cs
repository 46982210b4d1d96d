/*
 * Sends error and crash reports to the configured url without blocking the caller. SendAsync
 * filters first: recognized exceptions are dropped, and each title is sent once through the spam
 * prevention register, unless an earlier send of it failed. SendReportAsync then gathers logs and
 * states, builds the parameters and posts them on the options' task scheduler. On failure the
 * title goes into the shared failed-title set, so the next SendAsync with that title passes the
 * check. ReportSent fires only after a successful upload.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Core.obdaVia.Contracts;

namespace Core.obdaVia
{
    public class ObdaViaIntelligenceService : IObdaViaIntelligenceService
    {
        private readonly IObdaViaOptions _options;
        // Titles whose send failed: they stay registered with the spam prevention, but may be sent again.
        private readonly ConcurrentDictionary<string, bool> _failedTitles = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Volatile, so a proxy set on one thread is seen by SendAsync on another.
        /// </summary>
        private volatile IWebProxy? _proxy;

        public ObdaViaIntelligenceService(IObdaViaOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// Raised with the report id once the server has accepted the report.
        /// </summary>
        public event Action<string>? ReportSent;

        public void SetProxy(IWebProxy? proxy)
        {
            _proxy = proxy;
        }

        /// <summary>
        /// A recognized exception and a title already sent are skipped. A failed post is logged and
        /// faults the returned task; its title may then be sent again.
        /// </summary>
        public Task SendAsync(string title, string? description = null, string? contactEmail = null, bool includeLogs = true, bool includeState = true,
            bool isCrash = false,
            Exception? exception = null, ICollection<ObdaViaFileEntry>? additionalLogEntries = null, ICollection<ObdaViaFileEntry>? additionalStateEntries = null,
            CancellationToken cancellationToken = default)
        {
            if (exception != null && _options.ExceptionRecognizer.IsRecognized(exception))
            {
                _options.Logger.Trace($"Recognized exception is not reported: {title}");
                return Task.CompletedTask;
            }

            // A failed title is taken out of the failed set and skips Register, which would return
            // false for it. For example, a title that failed once passes here; if it fails again,
            // the catch below puts it back.
            if (!_failedTitles.TryRemove(title, out _) && !_options.SpamPreventionService.Register(title))
            {
                _options.Logger.Trace($"Report is already sent: {title}");
                return Task.CompletedTask;
            }

            // A report-only exception is reported as an error, not as a crash.
            isCrash = isCrash && (exception == null || !_options.ExceptionRecognizer.IsReportOnlyException(exception));
            // Read once here, so a later SetProxy does not change a report that is already
            // scheduled.
            var proxy = _proxy;

            // StartNew with an async lambda gives a Task<Task>. Unwrap returns the inner task, so
            // the returned task ends with the upload and carries its failure.
            return Task.Factory.StartNew(
                () => SendReportAsync(title, description, contactEmail, includeLogs, includeState, isCrash, exception, additionalLogEntries, additionalStateEntries, proxy, cancellationToken),
                cancellationToken, TaskCreationOptions.DenyChildAttach, _options.TaskScheduler).Unwrap();
        }

        private async Task SendReportAsync(string title, string? description, string? contactEmail, bool includeLogs, bool includeState, bool isCrash, Exception? exception,
            ICollection<ObdaViaFileEntry>? additionalLogEntries, ICollection<ObdaViaFileEntry>? additionalStateEntries, IWebProxy? proxy, CancellationToken cancellationToken)
        {
            var reportId = Guid.NewGuid();
            try
            {
                var logEntries = includeLogs ? _options.LogProvider.GetLogs() : new List<ObdaViaFileEntry>();
                // Extra entries go after the provider's entries; a null collection adds nothing.
                logEntries.AddRange(additionalLogEntries ?? new List<ObdaViaFileEntry>());
                var stateEntries = includeState ? _options.StateProvider.GetStates() : new List<ObdaViaFileEntry>();
                stateEntries.AddRange(additionalStateEntries ?? new List<ObdaViaFileEntry>());

                var parameters = _options.ReportParametersCreator.BuildParameters(title, description, contactEmail, isCrash, reportId, exception, logEntries, stateEntries);
                await _options.HttpPostRequestService.UploadAsync(_options.ObdaViaUrl, parameters, cancellationToken, proxy).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Marking the title lets a later SendAsync retry it, and rethrowing faults the
                // task returned by SendAsync.
                _options.Logger.Warn(e, $"Report {reportId} is not sent: {title}", true);
                _failedTitles[title] = true;
                throw;
            }

            // Raised outside the try, so an exception from a handler is neither logged as a failed
            // send nor marks the title.
            ReportSent?.Invoke(reportId.ToString());
        }
    }
}
