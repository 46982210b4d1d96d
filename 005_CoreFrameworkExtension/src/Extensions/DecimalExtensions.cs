/*
 * Decimal helpers for rounding and truncating to a number of decimals, for null and sign handling,
 * for compact strings such as "2.3k", and for a range and sign check.
 * ToAmountWithPowerPrefixString scales by powers of 1000 and picks a suffix from PowerPrefixes by
 * the same index it uses for the divisor.
 */
using System;

namespace Core.Framework.Extension.Extensions
{
    public static class DecimalExtensions
    {
        private static readonly string[] PowerPrefixes = new[] { "", "k", "m", "b", "t" };
        
        public static decimal FloorWithTwoDecimals(this decimal value)
        {
            // Floors toward negative infinity, so -1.234 gives -1.24 and 1.239 gives 1.23.
            return Math.Floor(value * 100) / 100;
        }

        public static decimal TruncateWithPrecision(
            this decimal value,
            int precision)
        {
            var integerNumber = Math.Truncate(value);
            if (precision == 0)
            {
                return integerNumber;
            }

            // Negative precision zeroes integer digits: 1234.5 with -2 gives divider 0.01, so
            // trunc(12.34) / 0.01 = 1200.
            var divider = (decimal)Math.Pow(10, precision);
            if (precision < 0)
            {
                return Math.Truncate(integerNumber * divider) / divider;
            }

            var remainDecimalNumber = value - integerNumber;

            // Only the fractional part is scaled, e.g. 3.14159 with precision 2 gives 3 +
            // trunc(14.159) / 100 = 3.14.
            return integerNumber + (Math.Truncate(remainDecimalNumber * divider) / divider);
        }

        public static decimal TruncateWithPrecisionEndsZeros(
            this decimal value,
            int precision)
        {
            var result = value.TruncateWithPrecision(precision);
            if (precision < 0)
            {
                return result;
            }
            
            // The round trip through the N format fixes the decimal scale, so 1.5 with precision 2
            // becomes 1.50. Both formatting and parsing use the current culture.
            return decimal.Parse(result.ToString("N" + precision)); 
        }

        public static decimal? ZeroToNull(
            this decimal value)
        {
            return value != default
                ? value
                : null;
        }

        public static decimal? ToAbsDecimal(
            this decimal? value)
        {
            return !value.HasValue
                ? null
                : Math.Abs(value.Value);
        }

        public static decimal ToAbsDecimal(
            this decimal value)
        {
            return Math.Abs(value);
        }

        public static decimal? ToNegativeDecimal(
            this decimal? value)
        {
            return !value.HasValue
                ? null
                : -Math.Abs(value.Value);
        }

        /// <summary>
        /// Returns decimal string logarithmically converted to thousands, millions and etc.
        /// <br />
        /// Example: 2345.45.ToAmountWithPowerPrefixString(0) => 2k
        /// <br />
        /// 2345.45.ToAmountWithPowerPrefixString(1) => 2.3k
        /// <br />
        /// </summary>
        public static string ToAmountWithPowerPrefixString(this decimal value, int decimalCount)
        {
            if (decimalCount < 0)
            {
                throw new ArgumentException("decimalCount argument must be greater the zero or equals");
            }

            // Builds "0." followed by decimalCount zeros, e.g. "0.00" for 2.
            var format = "0.".PadRight("0.".Length + decimalCount, '0');
            var rounded = (long)Math.Abs(MathExtensions.Round(value));
            if (rounded == 0)
            {
                return MathExtensions.Round(value, decimalCount)
                    .ToString(format);
            }

            // The number of integer digits minus one, divided by 3, picks the thousands group. For
            // example, 2345 has 4 digits, giving index 1 ("k") and divisor 1000.
            var prefixIndex = ((int)Math.Floor(Math.Log10(rounded) + 1) - 1) / 3;
            var devideValue = prefixIndex > 0 ? (decimal)Math.Pow(10, 3 * prefixIndex) : decimal.One;
            // Values that would show as 500 or more in the current unit move up one unit. For
            // example, 600000 becomes 0.6 with the "m" suffix instead of 600 with "k".
            if (rounded / devideValue >= 500)
            {
                prefixIndex += 1;
                devideValue = prefixIndex > 0 ? (decimal)Math.Pow(10, 3 * prefixIndex) : decimal.One;
            }

            return MathExtensions.Round(value / devideValue, decimalCount).ToString(format) + PowerPrefixes[prefixIndex];
        }

         /// <summary>
         /// Rejects only the two extreme decimal values, ±79228162514264337593543950335, and passes
         /// everything strictly between them. Negative values are then rejected unless
         /// allowNegative is set, and zero unless allowZero is set.
         /// </summary>
         public static bool IsValid(this in decimal value, in bool allowZero = false, in bool allowNegative = false)
        {
            // value range = [-(2^96 - 1), 2^96 - 1]
            // -1 sets all 32 bits of each integer part
            // See decimal integral type
            if (value <= new decimal(-1, -1, -1, true, 0)
                || value >= new decimal(-1, -1, -1, false, 0))
            {
                return false;
            }

            if (!allowNegative && value < decimal.Zero)
            {
                return false;
            }

            if (!allowZero && value == decimal.Zero)
            {
                return false;
            }

            return true;
        }
    }
}
