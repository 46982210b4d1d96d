using System;
using System.Linq;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// Enum°ú °ü·ÃµÈ È®ÀåÈÞ´ö µ¥ÀÌÅÍ.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// <typeparamref name="T"/>ÇüÅÂÀÇ ¸ðµç °ªÀ» ¾ò´Â´Ù. 
        /// </summary>
        public static T[] GetValues<T>() {
            return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// ´ÙÀ½ ¿­°ÅÇü °ªÀ» ¹ÝÈ¯ÇÕ´Ï´Ù.
        /// </summary>
        public static T GetNextEnumValue<T>(this T current)
            where T : struct, Enum
        {
            var values = GetValues<T>();
            // A value not among the defined values gives -1 here, so the result is the first
            // defined value.
            var index = values.IndexOf(current);
            // The modulo wraps the last value back to the first, e.g. with 3 values index 2 gives
            // index 0.
            return values[(index + 1) % values.Length];
        }

#pragma warning disable AV1551
        /// <typeparam name="TEnum"><paramref name="value"/> ÀÇ enum ÅÂÀÔ</typeparam>
        public static bool IsUnknownEnumValue<TEnum>(this TEnum value)
            where TEnum : Enum
        {
            // For flags enums, a combination of defined bits that has no name of its own is
            // reported as unknown too.
            return !Enum.IsDefined(typeof(TEnum), value);
        }
#pragma warning restore AV1551
    }
}
