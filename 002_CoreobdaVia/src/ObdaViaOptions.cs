/*
 * Bundles a logger, the reporting services, a task scheduler and the target address into one
 * immutable options object. Each argument is stored as given and exposed through a get-only
 * property; none is checked for null.
 */
using System;
using System.Threading.Tasks;

using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
	public class ObdaViaOptions : IObdaViaOptions
	{
		public ObdaViaOptions(
			IObdaViaLogger logger,

			IObdaViaHttpPostRequestService httpPostRequestService,
			IObdaViaReportParametersCreator reportParametersCreator,
			IObdaViaSpamPreventionService spamPreventionService,
			IObdaViaExceptionRecognizer exceptionRecognizer,
			IObdaViaLogProvider logProvider,
			IObdaViaStateProvider stateProvider,

			TaskScheduler taskScheduler,
			string obdaViaUrl
			)
		{
			Logger = logger;

			HttpPostRequestService = httpPostRequestService;
			ReportParametersCreator = reportParametersCreator;
			SpamPreventionService = spamPreventionService;
			ExceptionRecognizer = exceptionRecognizer;
			TaskScheduler = taskScheduler;
			// Only this argument is converted: a null string throws ArgumentNullException and a
			// relative or malformed one throws UriFormatException, so no options object is
			// created.
			ObdaViaUrl = new Uri(obdaViaUrl);
			LogProvider = logProvider;
			StateProvider = stateProvider;
		}


		#region Properties
		public IObdaViaLogger Logger { get; }

		public IObdaViaHttpPostRequestService HttpPostRequestService { get; }
		public IObdaViaReportParametersCreator ReportParametersCreator { get; }
		public IObdaViaSpamPreventionService SpamPreventionService { get; }
		public IObdaViaExceptionRecognizer ExceptionRecognizer { get; }
		public IObdaViaLogProvider LogProvider { get; }
		public IObdaViaStateProvider StateProvider { get; }

		public TaskScheduler TaskScheduler { get; }
		public Uri ObdaViaUrl { get; }
		#endregion
	}
}
