/*
 * Measure starts a stopwatch and returns an IDisposable; disposing it stops the timer and logs the
 * elapsed milliseconds at Info. The title is formatted with string.Format only at that moment, so
 * placeholders such as {0} take the parameters then, and a bad format string throws from Dispose.
 * Each resolution gets a new instance.
 */
using System;
using System.Diagnostics;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Disposables;
using Core.Framework.Extension.Instrumentation;

namespace Core.Framework.Extension.Implementation.Instrumentation
{
	/// <inheritdoc />
	[Export(InstanceKind.PerDependency, typeof(IStopwatchMeasurementsService))]
	public class StopwatchMeasurementsService : IStopwatchMeasurementsService
	{
		/// <inheritdoc />
		public IDisposable Measure(ILogger logger, string title, params object[] parameters)
		{
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			return new RelayDisposable(() =>
			                           {
				                           stopwatch.Stop();
				                           var logTitle = string.Format(title, parameters);
				                           logger.Info($"Measured action: '{logTitle}' - {stopwatch.ElapsedMilliseconds} ms");
			                           });
		}
	}
}
