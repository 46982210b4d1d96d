using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Core.Framework.Extension.Extensions
{
    public static class ArrayExtensions
    {
        public static T[] ConcatArrays<T>(
            this ICollection<T> thisArray,
            params T[] otherArray)
            => ConcatArrays(thisArray, (ICollection<T>)otherArray);

        public static T[] ConcatArrays<T>(
            this ICollection<T> thisArray,
            ICollection<T> otherArray)
        {
            // Sized from both Count values up front, so both collections must keep their counts
            // while being copied.
            var result = new T[thisArray.Count + otherArray.Count];
            thisArray .CopyTo(result, 0                 );
            // The second collection is written directly after the first, at offset
            // thisArray.Count.
            otherArray.CopyTo(result, thisArray.Count  );

            return result;
        }

        public static T[] ConcatArrays<T>(
            ICollection<T[]> arrays)
        {
            // Sums the lengths once, then fills the result in order. A null element array throws
            // here, before anything is copied.
            var result = new T[arrays.Sum(arg => arg.Length)];
            var position = 0;
            foreach (var arg in arrays)
            {
                arg.CopyTo(result, position);
                position += arg.Length;
            }

            return result;
        }

        public static T1[] FilterCollection<T1>(
            this ICollection<T1> collection,
            Func<T1, bool> filterPredicate)
            => FilterCountedEnumerable(collection, collection.Count, filterPredicate);

        public static IReadOnlyCollection<T1> FilterReadOnlyCollection<T1>(
            this IReadOnlyCollection<T1> collection,
            Func<T1, bool> filterPredicate)
            => FilterCountedEnumerable(collection, collection.Count, filterPredicate)
                .AsReadOnlyCollection();

        /// <summary>
        /// Allocates for the worst case, where every item passes. Trimming afterwards costs one
        /// extra copy, and only when some item was rejected.
        /// </summary>
        private static T1[] FilterCountedEnumerable<T1>(
            this IEnumerable<T1> collection,
            int count,
            Func<T1, bool> filterPredicate)
        {
            // count must equal the number of items the enumeration yields. A larger count is
            // trimmed away; a smaller one throws IndexOutOfRangeException.
            var result = new T1[count];
            var current = 0;
            foreach (var item in collection)
            {
                if (!filterPredicate(item)) continue;
                result[current] = item;
                current += 1;
            }

            // When every item passed, the buffer is returned as is, with no second allocation.
            if (current == result.Length)
            {
                return result;
            }

            var copiedResult = new T1[current];
            Array.Copy(result, copiedResult, current);
            
            return copiedResult;
        }

        public static T2[] SelectArray<T1, T2>(
            this IEnumerable<T1>     collection,
            Func<T1, T2>             selectFunc,
            Func<T1, bool> wherePredicate = null)
            => SelectWhere(collection, selectFunc, wherePredicate).ToArray();

        public static List<T2> SelectList<T1, T2>(
            this IEnumerable<T1>     collection,
            Func<T1, T2>             selectFunc,
            Func<T1, bool> wherePredicate = null)
            => SelectWhere(collection, selectFunc, wherePredicate).ToList();

        public static IEnumerable<T2> SelectWhere<T1, T2>(
            this IEnumerable<T1>     collection,
            Func<T1, T2>             selectFunc,
            Func<T1, bool> wherePredicate = null)
        {
            // A null predicate skips filtering, so every item is projected.
            return (wherePredicate != null ? collection.Where(wherePredicate) : collection)
                .Select(selectFunc);
        }

        /// <summary>
        /// Converts array of elements to the byte array.
        /// Note, the use of this method is restricted only to the value types,
        /// and will throw exception in case of the array contains elements of the reference type.
        /// If array is empty then empty byte array will be returned.
        ///
        /// Usage example:
        /// var byteArray = enumberable.ToByteArray();
        /// </summary>
        /// <typeparam name="T">Expected to be value type</typeparam>
        /// <param name="source">Source array</param>
        /// <returns>Byte array, representing array of elements of the value type</returns>
        public static byte[] ToByteArray<T>(
            this IEnumerable<T> source)
            where T : struct
            => source.ToArray().ToByteArray();

        /// <summary>
        /// Converts array of elements to the byte array.
        /// Note, the use of this method is restricted only to the value types,
        /// and will throw exception in case of the array contains elements of the reference type.
        /// If array is empty then empty byte array will be returned.
        ///
        /// Usage example:
        /// var byteArray = new byte[] { 1, 2, 3 }.ToByteArray();
        /// </summary>
        /// <typeparam name="T">Expected to be value type</typeparam>
        /// <param name="source">Source array</param>
        /// <returns>Byte array, representing array of elements of the value type</returns>
        public static byte[] ToByteArray<T>(
            this T[] source)
            where T : struct
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            if (source.Length == 0)
            {
                return new byte[] { };
            }

            // Pinning keeps the array from moving while Marshal.Copy reads it as raw bytes. The
            // handle is freed in finally, even when the copy throws.
            GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
            try
            {
                var pointer = handle.AddrOfPinnedObject();
                // Length in bytes is count × marshalled size, e.g. 3 ints → 3 × 4 = 12 bytes.
                var destination = new byte[source.Length * Marshal.SizeOf(typeof(T))];
                Marshal.Copy(pointer, destination, 0, destination.Length);
                return destination;
            }
            finally
            {
                if (handle.IsAllocated)
                {
                    handle.Free();
                }
            }
        }

        public static T[] RepeatToArray<T>(this T value, int count)
        {
            var result = new T[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = value;
            }

            return result;
        }

        public static T[] ToStructArray<T>(this byte[] source)
            where T : struct
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            if (source.Length == 0)
            {
                return new T[] { };
            }

            // Integer division drops trailing bytes that don't make up a whole element, e.g. 10
            // bytes as int gives 2 elements.
            var destination = new T[source.Length / Marshal.SizeOf(typeof(T))];

            GCHandle handle = GCHandle.Alloc(destination, GCHandleType.Pinned);
            try
            {
                var pointer = handle.AddrOfPinnedObject();
                Marshal.Copy(source, 0, pointer, destination.Length * Marshal.SizeOf(typeof(T)));

                return destination;
            }
            finally
            {
                if (handle.IsAllocated)
                {
                    handle.Free();
                }
            }
        }

        /// <summary>
        /// Compares two array is equals, uses EqualityComparer&lt;TSource&gt;.Default for comparison
        /// </summary>
        /// <param name="baseArray">base array</param>
        /// <param name="array">array to compare with base</param>
        public static bool IsEqual<T>(this T[] baseArray, T[] array)
            where T: struct
        {
            // Covers two nulls and the same instance; after this, exactly one null means not
            // equal.
            if (ReferenceEquals(baseArray, array))
            {
                return true;
            }
            
            if (baseArray == null || array == null)
            {
                return false;
            }

            return baseArray.SequenceEqual(array);
        }
    }
}
