/*
 * Declares a PreloadTimeZones call alongside a read-only SystemTimeZones sequence of TimeZoneInfo.
 */
using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Time
{
	public interface ITimeZonesProvider
	{
		void PreloadTimeZones();

		IEnumerable<TimeZoneInfo> SystemTimeZones { get; }
	}
}
