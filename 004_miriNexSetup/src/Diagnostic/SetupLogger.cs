/*
 * Turns log calls into rendered lines pushed to a shared engine. Each call is checked against the
 * engine's minimum level, rendered with time, thread and logger name, and pushed asynchronously.
 * Error-level calls also go to the report engine once the push has completed successfully. Several
 * loggers with different names can share one engine, renderer and report engine.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.obdaVia.Extensions;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Diagnostic
{
	public class SetupLogger : Core.obdaVia.Contracts.IObdaViaLogger, ISetupLogger
	{
		private readonly ISetupLoggerEngine _engine;
		private readonly ISetupLoggerRenderer _renderer;
		private readonly ISetupReportEngine _reportEngine;
		private readonly string _name;

		public SetupLogger(string name, ISetupLoggerEngine engine, ISetupLoggerRenderer renderer, ISetupReportEngine reportEngine)
		{
			_name = name;
			_engine = engine;
			_renderer = renderer;
			_reportEngine = reportEngine;
		}

		public void Trace(string message)
		{
			WriteInternal(SetupLoggerLevel.Trace, message);
		}

		public void Warn(Exception exception, string message, bool includeStackTrace)
		{
			WriteInternal(SetupLoggerLevel.Warn, message, exception);
		}

		public void Trace(Exception exception, string message = null)
		{
			WriteInternal(SetupLoggerLevel.Trace, message, exception);
		}

		public void Debug(string message)
		{
			WriteInternal(SetupLoggerLevel.Debug, message);
		}

		public void Debug(Exception exception, string message = null)
		{
			WriteInternal(SetupLoggerLevel.Debug, message, exception);
		}

		public void Info(string message)
		{
			WriteInternal(SetupLoggerLevel.Info, message);
		}

		public void Info(Exception exception, string message = null)
		{
			WriteInternal(SetupLoggerLevel.Info, message, exception);
		}

		public void Warn(string message, bool includeStackTrace)
		{
			WriteInternal(SetupLoggerLevel.Warn, message);
		}

		public void Error(string header)
		{
			WriteInternal(SetupLoggerLevel.Error, header);
		}

		public void Error(Exception exception, string header = null)
		{
			WriteInternal(SetupLoggerLevel.Error, header, exception);
		}

		public Task ErrorAsync(string header)
		{
			return WriteInternal(SetupLoggerLevel.Error, header).NotNull();
		}

		/// <summary>
		/// A call below the engine's MinLevel returns null without rendering or pushing anything.
		/// </summary>
		private Task WriteInternal(SetupLoggerLevel level, string message, Exception exception = null)
		{
			if (level < _engine.MinLevel)
				return null;

			// With no message, the formatted exception text is used; with neither a message nor an
			// exception, the call throws InvalidOperationException.
			message = message ?? exception?.ToFormattedCode("Setup exception") ?? throw new InvalidOperationException();
			// The report runs only when the push task ran to completion, not when it faulted or
			// was canceled.
			return _engine.PushAsync(RenderMessage(level, message, exception))
				.ContinueWith(t => level == SetupLoggerLevel.Error ? _reportEngine.ReportAsync(message, exception) : new Task(() => { }),
					TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
		}

		private string RenderMessage(SetupLoggerLevel level, string message, Exception exception)
		{
			// The thread id and name belong to the caller, because rendering runs synchronously
			// inside WriteInternal before the push.
			var thread = Thread.CurrentThread;
			return _renderer.Render(level, DateTime.UtcNow, thread.ManagedThreadId, thread.Name, _name, message, exception);
		}
	}
}
