using System;
using System.Linq;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// Enum과 관련된 확장휴덕 데이터.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// <typeparamref name="T"/>형태의 모든 값을 얻는다. 
        /// </summary>
        public static T[] GetValues<T>() {
            return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// 다음 열거형 값을 반환합니다.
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
        /// <typeparam name="TEnum"><paramref name="value"/> 의 enum 태입</typeparam>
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
