/*
 * Helpers that turn possibly missing values into strings, falling back to a given default or to an
 * empty string.
 */
using System;

namespace Core.Framework.Extension.Extensions
{
    public static class NullableExtensions
    {
        public static string GetValueOrDefault<T>(this T value, string defValue = null) where T : class
        {
           // A ToString that returns null also falls back to defValue.
           return value?.ToString() ?? defValue ?? string.Empty;
        }

        public static string GetValueOrDefault<T>(this T? value, Func<T?, string> funcValue, string defaultV = null) where T : struct
        {
            // funcValue receives the nullable itself, not the unwrapped value.
            return value.HasValue ? funcValue(value) : defaultV ?? string.Empty;
        }

        public static string ToStringOrDefault<T>(this T? nullable, string defaultValue) where T : struct
        {
            // A null defaultValue makes this return null for an empty nullable.
            return (nullable.HasValue ? nullable.GetValueOrDefault().ToString() : null) ?? defaultValue;
        }
    }
}
