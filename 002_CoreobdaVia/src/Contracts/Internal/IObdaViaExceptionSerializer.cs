/*
 * Turns an exception into a report title and a hash-code string.
 */
namespace Core.obdaVia.Contracts.Internal
{
	using System;

	public interface IObdaViaExceptionSerializer
	{
		string ComposeTitle(Exception exception);
		string ComposeHashCode(Exception exception);
	}
}
