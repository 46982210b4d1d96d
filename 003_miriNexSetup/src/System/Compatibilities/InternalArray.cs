/*
 * Static helpers that forward to System.Array. EmptyArray caches one empty array per element type,
 * so repeated Empty calls share it.
 */
using System.Collections.ObjectModel;

namespace System.Compatibilities
{
    internal class InternalArray
    {
        public static T[] Empty<T>() => EmptyArray<T>.Value;

        public static int IndexOf<T>(T[] array, T value) => System.Array.IndexOf(array, value);

        public static ReadOnlyCollection<T> AsReadOnly<T>(T[] array) => System.Array.AsReadOnly(array);

        static class EmptyArray<T>
        {
            internal static readonly T[] Value = [];
        }
    }
}
