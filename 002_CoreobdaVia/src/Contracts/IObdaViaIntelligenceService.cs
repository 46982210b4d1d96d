/*
 * Contract for sending a titled report with optional description, contact email, exception, crash
 * flag and extra log or state files, with switches to include logs and state, a cancellable send,
 * a proxy setter and a string-carrying sent event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Core.obdaVia.Contracts
{
    public interface IObdaViaIntelligenceService
    {
        Task SendAsync(string title, string? description = null, string? contactEmail = null, bool includeLogs = true, bool includeState = true,
            bool isCrash = false,
            Exception? exception = null, ICollection<ObdaViaFileEntry>? additionalLogEntries = null, ICollection<ObdaViaFileEntry>? additionalStateEntries = null,
            CancellationToken cancellationToken = default);
        event Action<string>? ReportSent;
        void SetProxy(IWebProxy? proxy);
    }
}
