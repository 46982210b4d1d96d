/*
 * A settable flag; when set, reports get a thread-violation note in their description.
 */
using Core.obdaVia.Contracts;

namespace Core.obdaVia
{
    public class ObdaViaAutomateDiagnosticService : IObdaViaAutomateDiagnosticService
    {
        public bool IsThreadViolationInAutomateHappened { get; set; }
    }
}
