/*
 * Rounding and flooring shortcuts over Math for double, float and decimal, with nullable overloads
 * that pass null through; every Round variant rounds midpoints away from zero instead of to even.
 */
using System;

namespace Core.Framework.Extension.Extensions
{
	public static class MathExtensions
	{
		public static double Floor(this double number)
		{
			return Math.Floor(number);
		}

		public static int FloorToInt(this double number)
		{
			// The checked conversion throws OverflowException when the floored value, or NaN,
			// doesn't fit in int; -2.5 gives -3, while TruncateToInt gives -2.
			checked
			{
				return (int)Math.Floor(number);
			}
		}

		public static int TruncateToInt(this double number)
		{
			checked
			{
				return (int)Math.Truncate(number);
			}
		}

		public static double Ceiling(this double number)
		{
			return Math.Ceiling(number);
		}

		public static double Round(this double number)
		{
			// 2.5 becomes 3 and -2.5 becomes -3, where Math.Round's default would give 2 and -2.
			return Math.Round(number, MidpointRounding.AwayFromZero);
		}

		public static double Round(this float number)
		{
			return Math.Round(number, MidpointRounding.AwayFromZero);
		}

		public static double Round(this double number, int decimals)
		{
			return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
		}

		public static double RoundAwayFromZero(this double number, int decimals)
		{
			return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
		}

		public static decimal Round(this decimal number)
		{
			return Math.Round(number, MidpointRounding.AwayFromZero);
		}

		public static decimal Round(this decimal number, int decimals)
		{
			return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
		}

		public static decimal RoundAwayFromZero(this decimal number, int decimals)
		{
			return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
		}

		public static decimal? Round(this decimal? number, int decimals)
		{
			if (!number.HasValue)
				return null;

			return Math.Round(number.Value, decimals, MidpointRounding.AwayFromZero);
		}

		public static int? RoundUp(this decimal? number)
		{
			if (!number.HasValue)
				return null;

			// Ceiling goes toward positive infinity, so 1.2 gives 2 and -1.8 gives -1; the
			// decimal-to-int cast throws OverflowException beyond int range.
			return (int)Math.Ceiling(number.Value);
		}

		public static decimal? Max(decimal? first, decimal? second)
		{
			// Null when either side is null.
			if (!first.HasValue)
				return null;

			if (!second.HasValue)
				return null;

			return Math.Max(first.Value, second.Value);
		}

		public static decimal RoundDown(this decimal number, int decimals)
		{
			// 10^decimals is computed as a double, then converted; scaling, flooring and unscaling
			// rounds toward negative infinity, e.g. 1.239 with 2 gives 123.9, floor 123, then
			// 1.23, and -1.231 gives -1.24.
			decimal multiplier = Convert.ToDecimal(Math.Pow(10, decimals));
			return Math.Floor(number * multiplier) / multiplier;
		}

		public static decimal? RoundDown(this decimal? number, int decimals)
		{
			if (!number.HasValue)
				return null;

			return RoundDown(number.Value, decimals);
		}

		public static double RoundDown(this double number, int decimals)
		{
			double multiplier = Math.Pow(10, decimals);
			return Math.Floor(number * multiplier) / multiplier;
		}

		public static double? RoundDown(this double? number, int decimals)
		{
			if (!number.HasValue)
				return null;

			return RoundDown(number.Value, decimals);
		}
	}
}
