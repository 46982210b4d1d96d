using System;
using System.Globalization;

namespace Core.Framework.Extension.Extensions
{
	public static class NumericExtensions
	{
		public static TimeSpan Seconds(this int value)
		{
			return TimeSpan.FromSeconds(value);
		}

		/// <summary>
		/// Bounds of the decimal range expressed as doubles, used so validated values can be
		/// converted to decimal.
		/// </summary>
		private const double DecimalMin = -7.922816251426434E+28;
		private const double DecimalMax = 7.922816251426434E+28;
		/// <summary>
		/// Up to fourteen fractional digits with trailing zeros dropped; invariant culture keeps
		/// '.' as the separator whatever the machine locale.
		/// </summary>
		private const string DoubleToStringFormat = "0.##############";

		public static decimal ToRoundedDecimal(this double value)
		{
			// Rounds to two places, away from zero, before converting.
			return (decimal)value.Round(2);
		}

		public static string ToFormattedString(this double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return string.Empty;
			return value.ToString(DoubleToStringFormat, CultureInfo.InvariantCulture);
		}

		public static double InBounds(this double value, double min, double max)
		{
			// An inverted range (max < min) always yields min.
			if (value < min || max < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static bool NearlyEqual(this double val1, double val2, double eps = double.Epsilon)
		{
			// The default eps is the smallest positive double, so only exactly equal values pass
			// unless a tolerance is given. Two NaNs count as equal.
			return (double.IsNaN(val1) && double.IsNaN(val2)) || (Math.Abs(val2 - val1) < eps);
		}

		public static bool IsValid(this double value, bool allowZero = false, bool allowNegative = false, bool allowNaN = false, bool allowInfinity = false,
			double min = double.MinValue, double max = double.MaxValue)
		{
			// min and max are exclusively the READ ONLY min and max for DOUBLE
			// Also the decimal values are not working as they are approximation of double values due to the APi returning a double to that precesion.

			if (value == double.MinValue || value == double.MaxValue || value < DecimalMin || value > DecimalMax)
				return false;

			// NaN compares false against every bound, so it must be rejected explicitly rather
			// than by the range test below.
			if (!allowNaN && double.IsNaN(value))
				return false;

			if (!allowInfinity && double.IsInfinity(value))
				return false;

			if (!allowNegative && value < 0)
				return false;

			if (!allowZero && value == 0)
				return false;

			// Both bounds are inclusive.
			if (value < min || value > max)
				return false;

			return true;
		}

		public static bool IsValid(this int value, bool allowZero = false, bool allowNegative = false, int min = int.MinValue, int max = int.MaxValue)
		{
			// The API does not contain any NaNs or Infinitys hence none checked

			if (value == int.MinValue || value == int.MaxValue)
				return false;

			if (!allowNegative && value < 0)
				return false;

			if (!allowZero && value == 0)
				return false;

			if (value < min || value > max)
				return false;

			return true;
		}

		public static bool IsValid(this long value, bool allowZero = false, bool allowNegative = false, long min = long.MinValue, long max = long.MaxValue)
		{
			// The API does not contain any NaNs or Infinitys hence none checked

			if (value == long.MinValue || value == long.MaxValue)
				return false;

			if (!allowNegative && value < 0)
				return false;

			if (!allowZero && value == 0)
				return false;

			if (value < min || value > max)
				return false;

			return true;
		}

		public static double LimitUp(this double value, double threshold)
		{
			// Caps only from above; NaN is returned unchanged because the comparison fails.
			return value > threshold ? threshold : value;
		}
	}
}
