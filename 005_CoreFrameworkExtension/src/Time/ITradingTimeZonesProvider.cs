/*
 * Declares a dictionary of TradingTimeZone values keyed by string, exposed as TradingTimeZones.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Time
{
	public interface ITradingTimeZonesProvider
	{
		IDictionary<string, TradingTimeZone> TradingTimeZones { get; }
	}
}
