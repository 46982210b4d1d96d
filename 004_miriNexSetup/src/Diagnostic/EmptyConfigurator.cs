/*
 * Supplies a logger configurator that discards everything: every requested logger is the same
 * shared instance, all of its methods route to a Write that does nothing, and no report engine is
 * available. SetupLoggerFactory holds this configurator before logging is configured and again
 * after Close, so callers can always get a logger.
 */
using System;

namespace miriNex.Setup.Diagnostic
{
	public class EmptyConfigurator : ISetupLoggerConfigurator
	{
		private readonly ISetupLogger _logger = new EmptyLogger();

		/// <summary>
		/// Any read throws NotSupportedException, so callers must not ask this configurator for a
		/// report engine.
		/// </summary>
		public ISetupReportEngine ReportEngine => throw new NotSupportedException();

		public ISetupLogger CreateLoggerInstance(string name)
		{
			// The warning goes to the discarding logger itself, so it is never written anywhere.
			_logger.Warn($"Empty logger \"{name}\" created.", false);
			return _logger;
		}

		private class EmptyLogger : ISetupLogger, Core.obdaVia.Contracts.IObdaViaLogger
		{
			public void Debug(string message)
			{
				Write(message);
			}

			public void Debug(Exception exception, string message = null)
			{
				Write(message, exception);
			}

			public void Trace(string message)
			{
				Write(message);
			}

			public void Trace(Exception exception, string message = null)
			{
				Write(message, exception);
			}

			public void Info(string message)
			{
				Write(message);
			}

			public void Info(Exception exception, string message = null)
			{
				Write(message, exception);
			}

			public void Warn(string message, bool includeStackTrace)
			{
				Write(message);
			}

			public void Warn(Exception exception, string message = null, bool includeStackTrace = false)
			{
				Write(message, exception);
			}

			public void Error(string header)
			{
				Write(header);
			}

			public void Error(Exception exception, string header = null)
			{
				Write(header, exception);
			}

			public System.Threading.Tasks.Task ErrorAsync(string header)
			{
				return System.Threading.Tasks.Task.Factory.StartNew(() => Write(header));
			}

			private static void Write(string message = null, Exception exception = null, [System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
			{
			}
		}
	}
}
