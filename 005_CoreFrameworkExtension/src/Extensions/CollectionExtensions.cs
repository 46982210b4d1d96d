using System.Collections.Generic;
using System.Collections.Specialized;

namespace Core.Framework.Extension.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// This method extends ICollection.AddRange
        ///
        /// usage:
        /// myCollection.AddRange(new [] { 1, 2, 3 })
        /// </summary>
        /// <param name="collection">Base collection</param>
        /// <param name="items">Items wich should be added</param>
        /// <typeparam name="T">Type of elements which contains collection</typeparam>
        public static ICollection<T> AddRange<T>(
            this ICollection<T> collection,
            IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }

        /// <summary>
        /// This method extends ICollection.AddRange
        ///
        /// usage:
        /// myCollection.AddRange(myCollection2.ToArray())
        /// </summary>
        /// <param name="collection">Base collection</param>
        /// <param name="items">Items wich should be added</param>
        /// <typeparam name="T">Type of elements which contains collection</typeparam>
        public static ICollection<T> AddRange<T>(
            this ICollection<T> collection,
            params T[] items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }

        /// <summary>
        /// This method extends ICollection.RemoveRange
        ///
        /// usage:
        /// myCollection.RemoveRange(new [] { 1, 2, 3 })
        /// </summary>
        /// <param name="collection">Base collection</param>
        /// <param name="items">Items wich should be removed</param>
        /// <typeparam name="T">Type of elements which contains collection</typeparam>
        public static ICollection<T> RemoveRange<T>(
            this ICollection<T> collection,
            IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Remove(item);
            }

            return collection;
        }

        /// <summary>
        /// Appends source items from fromIndex to the end. A fromIndex at or past source.Count adds
        /// nothing.
        /// </summary>
        public static void AddRange<T>(
            this IList<T> target,
            IList<T> source,
            int fromIndex)
        {
            for (var i = fromIndex; i < source.Count; i++)
            {
                target.Add(source[i]);
            }
        }

        /// <summary>
        /// Undoes a single add or remove by doing the opposite with the same items. Replace and
        /// Move throw. Any other action does nothing.
        /// </summary>
        public static void ResetLastAddOrRemove<T>(
            this ICollection<T> collection,
            NotifyCollectionChangedAction lastAction,
            T[] lastActionEffectedItems)
        {
            switch (lastAction)
            {
                case NotifyCollectionChangedAction.Add:
                    collection.RemoveRange(lastActionEffectedItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                // Reset is undone by adding the given items back, so the caller must pass the
                // items that were cleared.
                case NotifyCollectionChangedAction.Reset:
                    collection.AddRange(lastActionEffectedItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    throw new System.NotSupportedException(lastAction.ToString());
            }
        }
    }
}
