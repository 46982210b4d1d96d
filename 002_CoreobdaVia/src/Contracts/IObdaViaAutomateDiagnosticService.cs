/*
 * Contract exposing a readable and writable flag about thread violations.
 */
namespace Core.obdaVia.Contracts
{
    public interface IObdaViaAutomateDiagnosticService
    {
        bool IsThreadViolationInAutomateHappened { get; set; }
    }
}
