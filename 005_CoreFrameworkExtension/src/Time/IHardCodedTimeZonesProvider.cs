/*
 * Declares a read-only sequence of TimeZoneInfo values, exposed through Items.
 */
using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Time
{
	public interface IHardCodedTimeZonesProvider
	{
		IEnumerable<TimeZoneInfo> Items { get; }
	}
}
