/*
 * Gives the local zone's standard-time name, even during daylight saving time.
 */
using System;

using Core.obdaVia.Contracts.Internal;

namespace Core.obdaVia
{
	public class ObdaViaTimeZoneInfoProvider : IObdaViaTimeZoneInfoProvider
	{
		public string LocalComputerTimeZone
		{
			get
			{
				return TimeZoneInfo.Local.StandardName;
			}
		}
	}
}
