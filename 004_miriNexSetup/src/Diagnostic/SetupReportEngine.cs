/*
 * Forwards setup reports to the intelligence service through SendAsync. Both methods pass the same
 * fixed arguments and differ only in the exception and cancellation token they hand over. Each
 * returns the service's task without awaiting it.
 */
using System.Threading;
using System.Threading.Tasks;
using Core.obdaVia.Contracts;
using System;

namespace miriNex.Setup.Diagnostic
{
    public class SetupReportEngine : ISetupReportEngine
    {
        private readonly IObdaViaIntelligenceService _intelligenceService;

        public SetupReportEngine(IObdaViaIntelligenceService intelligenceService)
        {
            _intelligenceService = intelligenceService;
        }

        public Task ReportAsync(string description, Exception exception)
        {
            // Passes default as the token, so the caller has no way to cancel a report once it is
            // sent.
            return _intelligenceService.SendAsync(description, null, null, true, true, false, exception, null, null, default);
        }

        public Task TroubleshootAsync(string description, CancellationToken cancellationToken)
        {
            return _intelligenceService.SendAsync(description, null, null, true, true, false, null, null, null, cancellationToken);
        }
    }
}
