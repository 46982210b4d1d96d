/*
 * Holds the process-wide configurator that hands out loggers. It starts as the discarding one, is
 * replaced on Configure, and is reset to a discarding one on Close after a real configurator is
 * disposed.
 */
namespace miriNex.Setup.Diagnostic
{
	public static class SetupLoggerFactory
	{
		private static ISetupLoggerConfigurator _instance = new EmptyConfigurator();

		public static ISetupReportEngine Configure(Setup.Metadata.Manifest manifest, SetupArgs setupArgs, Core.obdaVia.Contracts.IObdaViaIntelligenceService intelligenceService, ISetupLoggerTarget mainTarget, Setup.Tools.ITestToolsProvider testToolsProvider)
		{
			_instance = new SetupLoggerConfigurator(manifest, setupArgs, intelligenceService, mainTarget, testToolsProvider);
			return _instance.ReportEngine;
		}

		/// <summary>
		/// Replaces the configurator without disposing the previous one; Close disposes only a
		/// SetupLoggerConfigurator.
		/// </summary>
		public static void Configure(ISetupLoggerConfigurator setupLoggerConfigurator)
		{
			_instance = setupLoggerConfigurator;
		}

		public static void Close()
		{
			if (_instance is SetupLoggerConfigurator setupLoggerConfigurator)
				setupLoggerConfigurator.Dispose();

			_instance = new EmptyConfigurator();
		}

		/// <summary>
		/// Loggers already handed out keep the engine or instance of the configurator that created
		/// them.
		/// </summary>
		public static ISetupLogger GetClassLogger(string name)
		{
			return _instance.CreateLoggerInstance(name);
		}
	}
}
