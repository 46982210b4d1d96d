/*
 * Declares a read-only SystemTimeZones sequence of TimeZoneInfo values.
 */
using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Time
{
	public interface ISystemTimeZonesProvider
	{
		IEnumerable<TimeZoneInfo> SystemTimeZones { get; }
	}
}
