/*
 * Declares lookups between identifier strings and TimeZoneInfo; when the Try form returns true,
 * NotNullWhen(true) marks its out value as non-null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.Time
{
	public interface ITimeZoneService
	{
		TimeZoneInfo GetTimeZoneInfoById(string timeZoneId);

		bool TryGetTimeZoneInfoById(string timeZoneId, [NotNullWhen(true)] out TimeZoneInfo timeZoneInfo);

		string GetIdFromTimeZoneInfo(TimeZoneInfo timeZoneInfo);
    }
}
