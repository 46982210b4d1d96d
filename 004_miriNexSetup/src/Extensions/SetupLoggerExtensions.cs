/*
 * Logs a message about a task at Info or Warn level. When the task faulted, it attaches the base
 * exception of the task's AggregateException; a canceled or successful task logs the message
 * alone.
 */
using System;
using System.Threading.Tasks;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Extensions
{
	public static class SetupLoggerExtensions
	{
		public static void InfoFailure(this ISetupLogger logger, Task task, string message)
		{
			var exception = task.Exception?.GetBaseException();
			if (exception == null)
				logger.Info(message);
			else
				logger.Info(exception, message);
		}

		public static void WarnFailure(this ISetupLogger logger, Task task, string message)
		{
			var exception = task.Exception?.GetBaseException();
			if (exception == null)
				logger.Warn(message, false);
			else
				logger.Warn(exception, message, false);
		}
	}
}
