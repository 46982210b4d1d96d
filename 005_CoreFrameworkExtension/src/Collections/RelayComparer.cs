/*
 * Adapts a Comparison delegate to the non-generic IComparer, so a lambda can serve where an
 * IComparer is required. Compare forwards both arguments unchanged.
 */
using System;
using System.Collections;

namespace Core.Framework.Extension.Collections
{
    public class RelayComparer : IComparer
    {
        private readonly Comparison<object?> _compareFunction;
        
        public RelayComparer(Comparison<object?> compareFunction)
        {
            _compareFunction = compareFunction;
        }

        public int Compare(object? x, object? y)
        {
            return _compareFunction.Invoke(x, y);
        }
    }
}
