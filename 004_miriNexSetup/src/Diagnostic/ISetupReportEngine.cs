/*
 * Sends either a report carrying a description and an exception, or a troubleshooting request that
 * a token can cancel.
 */
using System.Threading;
using System.Threading.Tasks;
using System;

namespace miriNex.Setup.Diagnostic
{
    public interface ISetupReportEngine
    {
        Task ReportAsync(string description, Exception exception);

        Task TroubleshootAsync(string description, CancellationToken cancellationToken);
    }
}
