/*
 * Wires the real logging pipeline: it collects the targets, then creates one engine and one
 * renderer shared by every logger it hands out, plus a report engine over the intelligence
 * service. Call Dispose only after logging ends; it closes the engine and then disposes every
 * target that is disposable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.obdaVia.Contracts;
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;
using System.Linq;

namespace miriNex.Setup.Diagnostic
{
	public class SetupLoggerConfigurator : ISetupLoggerConfigurator, IDisposable
	{
		private readonly Manifest _manifest;
		private readonly SetupLoggerEngine _loggerEngine;
		private readonly SetupLoggerRenderer _loggerRenderer;
		private readonly List<ISetupLoggerTarget> _targets;

		public SetupLoggerConfigurator(Manifest manifest, SetupArgs setupArgs, IObdaViaIntelligenceService intelligenceService, ISetupLoggerTarget mainTarget, ITestToolsProvider testToolsProvider)
		{
			_manifest = manifest;
			// The main target always comes first. A file target in the user's application data
			// folder is added when logging is enabled or test tools ask for logs. Another is added
			// when a log output path is given, so both can be present.
			_targets = new List<ISetupLoggerTarget>{mainTarget};

			if (setupArgs.IsLoggingEnabled || testToolsProvider.WriteLogs)
				_targets.Add(new SetupLoggerFileTarget(GenerateFilePath()));
			if (!string.IsNullOrEmpty(setupArgs.LogOutputPath))
				_targets.Add(new SetupLoggerFileTarget(setupArgs.LogOutputPath));

			_loggerRenderer = new SetupLoggerRenderer();
			// The engine holds this same list of targets, and each logger drops calls below Info.
			_loggerEngine = new SetupLoggerEngine(_targets) { MinLevel = SetupLoggerLevel.Info };
			ReportEngine = new SetupReportEngine(intelligenceService);
		}

		public ISetupReportEngine ReportEngine { get; }

		public ISetupLogger CreateLoggerInstance(string name)
		{
			return new SetupLogger(name, _loggerEngine, _loggerRenderer, ReportEngine);
		}

		private string GenerateFilePath()
		{
			var productNameHash = _manifest.ImmutableSimplifiedNameHash;
			// The name is setup- plus the UTC time to the millisecond, using dots between the time
			// parts because colons are not valid in Windows file names.
			var fileName = $"setup-{DateTime.UtcNow:yyyy.MM.dd HH.mm.ss.fff} log.txt";
			var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

			var testPart = string.Empty;

			var directory = Path.Combine(applicationDataPath, SetupFileSystemConstants.CompanyFolderName, "Logs", productNameHash + testPart);
			Directory.CreateDirectory(directory);
			return Path.Combine(directory, fileName);
		}

		public void Dispose()
		{
			// Closing first runs the final drain, so queued messages reach the targets before they
			// are disposed.
			_loggerEngine.Close();

			foreach (var disposable in _targets.OfType<IDisposable>())
			{
				disposable.Dispose();
			}
		}
	}
}
