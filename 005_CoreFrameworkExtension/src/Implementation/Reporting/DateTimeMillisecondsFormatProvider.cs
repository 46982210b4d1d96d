/*
 * Supplies a fixed day-first date-time format with millisecond precision.
 */
using Core.Framework.Extension.Reporting;

namespace Core.Framework.Extension.Implementation.Reporting
{
	internal class DateTimeMillisecondsFormatProvider : IDateTimeFormatProvider
	{
		public string Format => "dd/MM/yyyy HH:mm:ss.fff";
	}
}
