/*
 * Small numeric conversions between int, float, double and decimal. The int conversions differ in
 * how they handle fractions and range, so choose between them on purpose.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.Extensions
{
    public static class CastExtensions
    {
        /// <summary>
        /// Typecast object to T, without type control
        /// </summary>
        /// <typeparam name="T">Type to cast</typeparam>
        /// <param name="object">Object to typecast</param>
        /// <returns>Converted to typecast value</returns>
        public static T CastTo<T>(
            this object @object)
            => (T)@object;

        /// <summary>
        /// Truncates toward zero, so 2.9f gives 2 and -2.9f gives -2. The checked context throws
        /// OverflowException for NaN or out-of-range values.
        /// </summary>
        public static int ToInt(
            this float @float)
            => checked((int)@float);
        
        public static int ToInt(
            this double value)
            => checked((int)value);

        /// <summary>
        /// Unlike ToInt, this rounds to nearest with ties to even, so 2.5 gives 2 and 3.5 gives 4.
        /// It throws OverflowException when the rounded value does not fit.
        /// </summary>
        public static int ConvertToInt(
            this double value)
            => Convert.ToInt32(value);

        /// <summary>
        /// NaN fails both comparisons and returns false.
        /// </summary>
        public static bool CanCastToInt32(
            this double value)
            => value is >= int.MinValue and <= int.MaxValue;

        public static double ToDouble(
            this int value)
            => value;

        public static double ToDouble(
            this float value)
            => value;

        public static double ToDouble(
            this decimal value)
            => (double)value;
        
        public static decimal ToDecimal(
            this double value)
            => (decimal)value;

        public static float ToFloat(
            this double value)
            => (float)value;
    }
}
