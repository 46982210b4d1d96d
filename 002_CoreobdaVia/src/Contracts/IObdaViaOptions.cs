/*
 * Bundles the collaborators and settings used for reporting: logger, HTTP upload service,
 * parameter creator, spam prevention, exception recognizer, log and state providers, a task
 * scheduler and the target URI.
 */
using System;
using System.Threading.Tasks;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia.Contracts
{
    public interface IObdaViaOptions
    {
        IObdaViaLogger Logger { get; }
        IObdaViaHttpPostRequestService HttpPostRequestService { get; }
        IObdaViaReportParametersCreator ReportParametersCreator { get; }
        IObdaViaSpamPreventionService SpamPreventionService { get; }
        IObdaViaExceptionRecognizer ExceptionRecognizer { get; }
        IObdaViaLogProvider LogProvider { get; }
        IObdaViaStateProvider StateProvider { get; }
        TaskScheduler TaskScheduler { get; }
        Uri ObdaViaUrl { get; }
    }
}
