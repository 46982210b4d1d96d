/*
 * Implements the exception recognizer contract by answering false to both questions for any
 * exception, including null.
 */
using System;
using Core.obdaVia.Contracts;

namespace miriNex.Setup.Diagnostic
{
	public class SetupExceptionRecognizer : IObdaViaExceptionRecognizer
	{
		public bool IsRecognized(Exception exception)
		{
			return false;
		}

		public bool IsReportOnlyException(Exception exception)
		{
			return false;
		}
	}
}
