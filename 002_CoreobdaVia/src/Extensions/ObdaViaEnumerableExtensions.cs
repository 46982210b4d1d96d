/*
 * Lazily drops null elements; nothing runs until the sequence is enumerated, and each element is
 * tested once per walk.
 */
using System.Collections.Generic;

namespace Core.obdaVia.Extensions
{
    internal static class ObdaViaEnumerableExtensions
    {
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> enumerable)
        {
            foreach (var element in enumerable)
            {
                if (element != null)
                {
                    yield return element;
                }
            }
        }
    }
}
