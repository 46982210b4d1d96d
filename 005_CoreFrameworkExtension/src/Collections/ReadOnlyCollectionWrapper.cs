using System.Collections;
using System.Collections.Generic;

namespace Core.Framework.Extension.Collections
{
    /// <summary>
    /// A read-only view of a collection; it copies nothing, so it follows later changes.
    /// </summary>
    public class ReadOnlyCollectionWrapper<T> : IReadOnlyCollection<T>
    {
        private readonly ICollection<T> _collection;

        public ReadOnlyCollectionWrapper(ICollection<T> collection)
        {
            _collection = collection;
        }

        public int Count => _collection.Count;

        public IEnumerator<T> GetEnumerator() => _collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
