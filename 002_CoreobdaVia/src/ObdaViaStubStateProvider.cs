/*
 * Returns a new, empty list of file states on every call.
 */
using System.Collections.Generic;

using Core.obdaVia.Contracts;

namespace Core.obdaVia
{
	public class ObdaViaStubStateProvider : IObdaViaStateProvider
	{
		public List<ObdaViaFileEntry> GetStates()
		{
			return new List<ObdaViaFileEntry>();
		}
	}
}
