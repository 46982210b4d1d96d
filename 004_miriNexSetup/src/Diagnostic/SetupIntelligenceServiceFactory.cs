/*
 * Builds the installer's diagnostic intelligence service from the manifest. It derives product and
 * version strings, creates the library's helper services, bundles them into report parameters and
 * options, and passes the result to the service constructor. The memory target passed in becomes
 * part of the options. The logger comes from whatever SetupLoggerFactory configuration is current
 * at call time.
 */
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;
using System;
using System.Threading.Tasks;
using Core.obdaVia;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;

namespace miriNex.Setup.Diagnostic
{
	public static class SetupIntelligenceServiceFactory
	{
		public static IObdaViaIntelligenceService Create(Manifest manifest, SetupLoggerMemoryTarget memoryTarget, ITestToolsProvider testToolsProvider)
		{
			var apiUrl = manifest.ObdaViaUrl;
			var brokerName = manifest.BrokerName;
			var brokerNameSimplified = manifest.ImmutableSimplifiedBrokerName;
			var version = Version.Parse(manifest.Version);
			var versionString = version.ToString(3);
			var versionShortString = version.ToString(2);
			var revisionNumber = manifest.RevisionNumber;
			var setupProductInfoProvider = new SetupProductInfoProvider(brokerName, brokerNameSimplified, "miriNex", versionString, versionShortString, revisionNumber, testToolsProvider.ShowTestTools, false);
			var setupMachineIdProvider = new SetupMachineIdProvider(true);
			var operationSystemInfoProvider = new SetupOperationSystemInfoProvider();
			var exceptionRecognizer = new SetupExceptionRecognizer();
			// The cast assumes the configured logger also implements IObdaViaLogger. SetupLogger
			// and the empty logger both do.
			var logger = (IObdaViaLogger)SetupLoggerFactory.GetClassLogger(nameof(SetupIntelligenceServiceFactory));
			var httpPostRequestService = new ObdaViaHttpPostRequestService();
			var timeZoneInfoProvider = new ObdaViaTimeZoneInfoProvider();
			var memoryStatusService = new ObdaViaMemoryStatusService();
			var zipArchiveService = new ObdaViaZipArchiveService(logger);
			var reportParametersCreator = new ObdaViaReportParametersCreator(
				"miriNex Installer", 
				setupProductInfoProvider, 
				setupMachineIdProvider, 
				memoryStatusService,
				timeZoneInfoProvider, 
				zipArchiveService,
				operationSystemInfoProvider,
				new ObdaViaAutomateDiagnosticService()
			);
			var spamPreventionService = new ObdaViaSpamPreventionService();
			// The options run on the default task scheduler and post to the manifest's API
			// address.
			var options = new ObdaViaOptions(logger, httpPostRequestService, reportParametersCreator, spamPreventionService, exceptionRecognizer, memoryTarget, new ObdaViaStubStateProvider(), TaskScheduler.Default, apiUrl);
      
			return new ObdaViaIntelligenceService(options);
		}
	}
}
