using Core.Framework.Extension.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// <see cref="IEnumerable{T}"/> ÇüÀ¸·Î¼­³ª »ç¿ëµÇ´Â ¸Ó½Å·¯´×ÀÇ ÁöÇâ¼ºÀ» º¸¿©ÁÖÁö ¾Ê°í »ç¿ë¹ýÀÇ Æí¸®¼º¿¡ ÁÖ·ÂÇÏ´Â È®Àå¸Þ¼Òµå
    /// </summary>
    [DebuggerStepThrough]
    public static class EnumerableExtensions
    {
        /// <summary>
        /// IEnumerable{T}ÀÇ ¸ðµç ÇÏÀ§Ç×¸ñ¿¡ ´ëÇØ Æ¯Á¤ ¸Þ¼Òµå¸¦ ½ÇÇàÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">ForEach·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <param name="act">¼öÇàÇÒ ¸Þ¼Òµå</param>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> act) {
            // Runs eagerly and in source order; a null items throws here, unlike IndexOf, which
            // returns -1 for null.
            foreach(T item in items) {
                act(item);
            }
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ¸ðµç ÇÏÀ§Ç×¸ñ¿¡ ´ëÇØ Æ¯Á¤ ¸Þ¼Òµå¸¦ ½ÇÇàÇÕ´Ï´Ù. index¿Í ÇÔ²² ¼öÇà°¡´ÉÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">ForEach·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <param name="act">¼öÇàÇÒ ¸Þ¼Òµå</param>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> act) {
            // The index counts every enumerated item from zero, so for "a", "b" the action sees
            // ("a", 0) then ("b", 1).
            int index = 0;
            foreach(T item in items) {
                act(item, index);
                index++;
            }
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ÇÏÀ§ Ç×¸ñÁß ¼öÇà ¸Þ¼Òµå Á¶°ÇÀ» ¸¸Á·ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index¸¦ ¼öÇàÇÕ´Ï´Ù.
        /// Á¤ÇØÁø ¸Þ¼Òµå¸¦ ¸¸Á·ÇÏÁö ¸øÇÏ´Â °æ¿ì -1À» ¹ÝÈ¯ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">IndexOf·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <returns>Á¦°øÇÑ predicate°¡ Ãß°¡ÇÑ ÀÏÄ¡ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index / ¾øÀ»½Ã -1</returns>
        public static int IndexOf(this System.Collections.IEnumerable items, Object value) {
            // A null sequence gives -1, the same as no match, so callers can't tell the two apart.
            if (items == null) return -1;
            int index = 0;
            foreach (Object item in items) {
                // Object.Equals is used so that null items and a null value compare without
                // throwing, and a null value matches the first null item.
                if (Object.Equals(item, value)) return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ÇÏÀ§ Ç×¸ñÁß ¼öÇà ¸Þ¼Òµå Á¶°ÇÀ» ¸¸Á·ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index¸¦ ¼öÇàÇÕ´Ï´Ù.
        /// Á¤ÇØÁø ¸Þ¼Òµå¸¦ ¸¸Á·ÇÏÁö ¸øÇÏ´Â °æ¿ì -1À» ¹ÝÈ¯ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">IndexOf·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <returns>Á¦°øÇÑ predicate°¡ Ãß°¡ÇÑ ÀÏÄ¡ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index / ¾øÀ»½Ã -1</returns>
        public static int IndexOf<T>(this IEnumerable<T> items, T value) {
            // Delegates to the predicate overload, so equality is Object.Equals and not any
            // IEquatable or custom comparer.
            return IndexOf(items, item => Object.Equals(value, item));
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ÇÏÀ§ Ç×¸ñÁß ¼öÇà ¸Þ¼Òµå Á¶°ÇÀ» ¸¸Á·ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index¸¦ ¼öÇàÇÕ´Ï´Ù.
        /// Á¤ÇØÁø ¸Þ¼Òµå¸¦ ¸¸Á·ÇÏÁö ¸øÇÏ´Â °æ¿ì -1À» ¹ÝÈ¯ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">IndexOf·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <param name="predicate">IndexOf Á¶°Ç¹®</param>
        /// <returns>Á¦°øÇÑ predicate°¡ Ãß°¡ÇÑ ÀÏÄ¡ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index / ¾øÀ»½Ã -1</returns>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate) {
            if(items == null) return -1;
            int index = 0;
            foreach(T item in items) {
                // Stops at the first match, so only the items up to and including it are
                // enumerated.
                if(predicate(item)) return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ÇÏÀ§ Ç×¸ñÁß ¼öÇà ¸Þ¼Òµå Á¶°ÇÀ» ¸¸Á·ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ ¸¶Áö¸· Index¸¦ ¸®ÅÏÇÕ´Ï´Ù.
        /// Á¶°Ç¿¡ ¸ÂÀ¸´Â Ç×¸ñÀÌ ¾ø´Â °æ¿ì -1À» ¹ÝÈ¯ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">LastIndexOf·Î ¼öÇàÇÏ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <param name="predicate">LastIndexOf Á¶°Ç¹®</param>
        /// <returns>Á¦°øÇÑ predicate°¡ Ãß°¡ÇÑ ÀÏÄ¡ÇÏ´Â ÇÏÀ§ Ç×¸ñÀÇ Index / ¾øÀ»½Ã -1</returns>
        public static int LastIndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate) {
            if(items == null) return -1;
            // Stays -1 unless some item matches; every item is enumerated because a later match
            // replaces an earlier one.
            int lastMatchIndex = -1;
            int index = 0;
            foreach(T item in items) {
                if(predicate(item)) {
                    lastMatchIndex = index;
                }
                index++;
            }
            return lastMatchIndex;
        }

        /// <summary>
        /// IEnumerable{T}ÀÇ ÇÏÀ§Ç×¸ñ¿¡ ´ëÇØ ºÐÇÒÀÚ·Î string.Concat¸¦ ¼öÇàÇÕ´Ï´Ù.
        /// ±âº»Àû¿Í ´Þ¸® ºÐÇÒÀÚ¸¦ Á¾·á ¹®ÀÚ·Î ºÙÀÌÁö ¾ÊÀÌ¸ç, ´ÜÁö µ¿ÀÏÇÑ ºÐÇÒÀÚ·Î ºÐ¸®ÇÕ´Ï´Ù
        /// </summary>
        /// <example>new List{string}{"ABC"; "DEF"}.ToString(", ") // == "ABC, DEF" (ABC, DEF, ´Â ¾Æ´Ô)</example>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">ºÐÇÒÀÚ¸¦ Ç¥½ÃÇÒ ÇÏÀ§Ç×¸ñ</param>
        /// <param name="separator">ºÐÇÒÀÚ</param>
        public static string JoinToString<T>(this IEnumerable<T> items, string separator = "") {
            // The separator only goes between items, so { "ABC", "DEF" } with ", " gives "ABC,
            // DEF", and an empty sequence gives an empty string.
            return string.Join(separator, items);
        }

        /// <summary>
        /// ¸Ó½Å·¯´×ÀÇ zip »óÀ§ ¹öÀüÀ¸·Î, enumerable¿¡ ´ëÇÑ keyº°·Î ±×·ìÇÑ dictionary¸¦ »ý¼º.
        /// </summary>
        /// <param name="enumerable">Dictionary·Î ±×·ìÈ­ÇÒ enumerable ¿ÀºêÁ§Æ®</param>
        /// <param name="keySelector">key selector</param>
        /// <param name="elementSelector">value selector</param>
        /// <param name="onCollision">key collision ½Ã ÇØ°áÀ» À§ÇÑ ÇÔ¼ö</param>
        /// <returns>±×·ìÈ­µÈ Dictionary</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TSource, TKey, TValue>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TValue> elementSelector,
            DictionaryCollisionResolveDelegate<TKey, TValue> onCollision) {
            var resultDictionary = new Dictionary<TKey, TValue>();

            foreach(var item in source) {
                var key = keySelector(item);
                var value = elementSelector(item);
                // On a repeated key the delegate gets the stored value and the new one, and its
                // result replaces the stored entry; without a collision the value is stored as is.
                if(resultDictionary.TryGetValue(key, out var old)) {
                    value = onCollision(key, old, value);
                }
                resultDictionary[key] = value;
            }
            return resultDictionary;
        }

        /// <summary>
        /// ¹Ýº¹¹®°ú Hash¸¦ »ç¿ëÇÏ¿© IEnumerable{T} ÀÇ ¸ðµç Ç×¸ñÀ» Áß°³ÇÏ´Â Çü½Ä·Î HashSetÀ» »ý¼º
        /// </summary>
        /// <typeparam name="T">HashSet »ý¼º ¼Ò½ºÀÇ Ç×¸ñ Å¸ÀÔ</typeparam>
        /// <param name="items">HashSet »ý¼º¿¡ »ç¿ëÇÒ Ç×¸ñµé</param>
        /// <param name="comparer">¾çÂÊ ÀÎÀÚ°¡ µ¿ÀÏÇÑÁö ÆÇ´ÜÇÏ´Â µ¿µîÇü ºñ±³±â¸¦ Á¤ÀÇÇÏ´Â ·Î¾ÛÀÚ</param>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> items, IEqualityComparer<T> comparer = null) {
            // A null comparer falls back to the default equality comparer, and duplicates in items
            // are dropped.
            return new HashSet<T>(items, comparer);
        }

        /// <summary>
        /// Null °ªÀ» ÇÏÀ§ Ç×¸ñ¿¡¼­ Á¦°ÅÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="enumerable">Null ÇÏÀ§ Ç×¸ñÀ» Á¦°Å ÇÒ ÇÏÀ§ Ç×¸ñÀÇ ¸ñ·Ï</param>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> enumerable) {
            foreach(var item in enumerable) {
                if(item != null) {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Null °ªÀ» ÇÏÀ§ Ç×¸ñ¿¡¼­ Á¦°ÅÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="enumerable">Null ÇÏÀ§ Ç×¸ñÀ» Á¦°Å ÇÒ ÇÏÀ§ Ç×¸ñÀÇ ¸ñ·Ï</param>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> enumerable) where T : struct {
            foreach(var item in enumerable) {
                if(item != null) {
                    yield return item.Value;
                }
            }
        }

        /// <summary>
        /// List{T}ÀÇ GetRange(index, count)À» ReadOnlylist/BigList µî ÀÎÅÍÆäÀÌ½º »óÅÂ¿¡ ÀÖ´Â °ÍµµÀÌ ÆíÁßÀû°ú ¼Óµµ¸¦ °ßÁö ÇÏ±â À§ÇÏ¿© ±¸ÇöÇÕ´Ï´Ù. 
        /// </summary>
        /// <typeparam name="T">ÃßÃâÇÒ IList Ç×¸ñ Å¸ÀÔ</typeparam>
        /// <param name="list">ÀÎÅÍÆäÀÌ½º ¸ñ·Ï</param>
        /// <param name="index">ÃßÃâÇÏ°íÀÚ ÇÏ´Â °ÍÀÌ ½ÃÀÛµÇ´Â Index</param>
        /// <param name="count">ÃßÃâÇÏ°íÀÚ ÇÏ´Â IndexÀÇ °¹¼ö</param>
        /// <returns>ÃßÃâµÈ Ç×¸ñµéÀ» Ç¥ÇöÇÏ´Â ¹è¿­</returns>
        public static T[] GetArray<T>(this IList<T> list, int index, int count) {
            // Only the upper bound is checked here, e.g. index 3, count 4 on a list of 6 throws;
            // negative arguments are left to the copy calls below.
            if(index + count > list.Count) throw new InvalidOperationException();
            T[] buffer = new T[count];
            if(list is List<T> baseList) {
                baseList.CopyTo(index, buffer, 0, count);
                return buffer;
            }
            if(list is T[] baseArray) {
                Array.Copy(baseArray, index, buffer, 0, count);
                return buffer;
            }
            if(list is BigList<T> bigList) {
                bigList.CopyTo(index, buffer, 0, count);
                return buffer;
            }
            // Any other IList implementation is rejected here instead of being copied item by
            // item.
            throw new NotSupportedException();

        }

        /// <summary>
        /// List{T}ÀÇ GetRange(index, count)¸¦ LinkedList°¡ °¡Áö°í ÀÖÁö ¾ÊÀ¸¹Ç·Î µ¿ÀÏÇÑ ÇÔ¼ö¸¦ Á¦°øÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÃßÃâÇÏ°íÀÚ ÇÏ´Â LinkedList{T} ¿¹¼ÒÀÇ Å¸ÀÔ</typeparam>
        /// <param name="linkedList">ÃßÃâ ´ë»óÀÇ LinkedList{T}</param>
        /// <param name="index">ÃßÃâÇÏ°íÀÚ ÇÏ´Â °ÍÀÌ ½ÃÀÛµÇ´Â Index</param>
        /// <param name="count">ÃßÃâÇÏ°íÀÚ ÇÏ´Â IndexÀÇ °¹¼ö</param>
        /// <returns>ÃßÃâµÈ Ç×¸ñµéÀ» Ç¥ÇöÇÏ´Â ¹è¿­</returns>
        public static T[] GetArray<T>(this LinkedList<T> linkedList, int index, int count) {
            // lastIndex is exclusive: index 2, count 3 copies positions 2, 3 and 4.
            int lastIndex = index + count;
            int actualIndex = -1;
            var result = new T[count];
            int resultIndex = 0;
            foreach(var item in linkedList) {
                actualIndex++;
                if(actualIndex < index) continue;
                // Enumeration stops past the range, so a long list is only walked up to the last
                // wanted item.
                if(actualIndex >= lastIndex) break;
                result[resultIndex] = item;
                resultIndex++;
            }
            return result;
        }

        public static LinkedListNode<T> GetNode<T>(this LinkedList<T> linkedList, int index)
        {
            if (linkedList == null)
                throw new ArgumentNullException("linkedList");
            if (index < 0 || index > linkedList.Count)
                throw new ArgumentOutOfRangeException("index");

            var n = 0;
            var node = linkedList.First;
            // Walks forward until position index or the last node; index == Count is allowed by
            // the check above and then yields the last node, and an empty list yields null.
            while (n != index && node?.Next != null)
            {
                node = node.Next;
                n++;
                if (n == index) break;
            }
            return node;
            
        }

        public static void Insert<T>(this LinkedList<T> linkedList, int index, T item)
        {
            if (linkedList == null)
                throw new ArgumentNullException("linkedList");

            if (index < 0 || index >= linkedList.Count)
                throw new ArgumentOutOfRangeException("index",
                    "Index was out of range. Must be non-negative and less than the size of the collection. (Parameter 'index')");

            linkedList.AddBefore(linkedList.GetNode(index), item);
        }

        public static void InsertRange<T>(this LinkedList<T> linkedList, int index, IEnumerable<T> collection)
        {
            if (linkedList == null)
                throw new ArgumentNullException("linkedList");

            var node = linkedList.GetNode(index);

            // New items go after the node before index, so they end up starting at position index;
            // when index == Count, GetNode already gives the last node and items are appended.
            if (index < linkedList.Count)
            {
                node = node?.Previous;
            }

            foreach (var item in collection)
            {
                // With no preceding node, the first item becomes the new head and later items
                // chain after it.
                if (node == null)
                {
                    linkedList.AddFirst(item);
                    node = linkedList.First;
                }
                else
                {
                    var newNode = new LinkedListNode<T>(item);
                    linkedList.AddAfter(node, newNode);
                    // Advancing the anchor keeps the inserted items in their original order.
                    node = newNode;
                }
            }
        }

        /// <summary>
        /// Count ÇÁ·ÎÆÛÆ¼¸¦ ½ÇÇàÇÏ´Â °üÁ¡¿¡¼­ ArrayÇüÅÂÀÇ RelayedEnumerable ¿¡ ´ëÇØ ´õ ·Îµå°¡ ÈÄÇÏ´Ù° ÆÇ´Ü
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">Count ÇÁ·ÎÆÛÆ¼¸¦ ½ÇÇàÇÒ ´ë»ó</param>
        /// <returns>Collection<T> ¸¦ ±¸ÇöÇÏ´Â ¿¬¼Ó °ªÀÏ¶§ Count==0 ÀÎÀÚ False, ±× ¿Ü¿¡´Â True</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> items) {
            // Non-generic ICollection gives the count without enumerating; other sequences only
            // have their first element pulled by Any.
            if(items is ICollection collection) {
                return collection.Count == 0;
            } else {
                return !items.Any();
            }
        }

        /// <summary>
        /// IListÀÇ null»óÅÂ ¡¯¶Ç´Â IListÀÇ ÇÏÀ§Ç×¸ñÀÌ Á¸ÀçÇÏÁö ¾ÊÀ½À» Ã¼Å©ÇÕ´Ï´Ù.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="items">Å¸°Ù IList</param>
        /// <returns>IListÀÇ null»óÅÂ ¡¯¶Ç´Â IListÀÇ ÇÏÀ§Ç×¸ñÀÌ Á¸ÀçÇÏÁö ¾ÊÀ½</returns>
        public static bool IsNullOrEmpty<T>([System.Diagnostics.CodeAnalysis.NotNullWhen(false)] this IEnumerable<T> items) {
            return items == null || !items.Any();
        }

        /// <summary>
        /// A null item gives an empty sequence instead of a sequence containing null.
        /// </summary>
        public static IEnumerable<T> AsEnumerable<T>(this T item) {
            if(item != null) {
                yield return item;
            }
        }

        /// <summary>
        /// ¾ç±â¸¦ »ç¿ëÇÏ¿© ÇÏÀ§ Ç×¸ñµéÀÌ ¼­·Î°£ÀÎÁö ºñ±³ÇÕ´Ï´Ù. (¼øÂ÷ÀûÀÎ µ¿Ä¡¼º Áß½ÃÇÔ)°°Àº °¹¼ö·Î ÀÖ´ÂÁö Ã¼Å©ÇÏ´Â ´É·ÂÀÌ Æ÷ÇÔµÇ¾î ÀÖÀ¸¹Ç·Î, »ç¿ë½Ã À¯ÀÇ° ¿äÇÏ¸ç, ´õ °£´ÜÇÑ µ¿Ä¡¼º¸¸ Ã¼Å©½Ã¿¡´Â SequenceEqual¸¦ ÀÌ¿ëÇÏ½Ê½Ã¿À.
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="x">ºñ±³ÇÒ ÇÏÀ§Ç×¸ñ¹¯À½ A</param>
        /// <param name="y">ºñ±³ÇÒ ÇÏÀ§Ç×¸ñ¹¯À½ B</param>
        /// <returns>¼ø°£ ±¸¼º¿ä¼Ò ¹«½ÃÇÏ°í µ¿ÀÏ¼º ÆÇ´ÜÇÏ¿© true¹Ý¼Ûµ¿ÀÏÇÒ ÇÏÀ§ Ç×¸ñÀÎ°¡ ÆÇ´Ü, ±×·¸Áö ¾ÊÀ¸¸é
        /// false¸¦ ¹ÝÈ¯</returns>
        public static bool AreEquivalent<T>(this IEnumerable<T> x, IEnumerable<T> y) {
            return AreEquivalent(x, y, EqualityComparer<T>.Default);
        }

        private static bool AreEquivalent<T>(this IEnumerable<T> firstItems, IEnumerable<T> secondItems, IEqualityComparer<T> equalityComparer) {
            // Keys are counted with multiplicity, so { 1, 1, 2 } and { 1, 2, 2 } are not
            // equivalent even though they hold the same distinct values.
            var set = new Dictionary<T, int>(equalityComparer);
            // A dictionary takes no null key, so nulls are counted on their own.
            var nulls = 0;
            foreach(T item in firstItems) {
                if(item == null) {
                    nulls++;
                } else if(set.TryGetValue(item, out int value)) {
                    set[item] = value + 1;
                } else {
                    set[item] = 1;
                }
            }

            foreach(T item in secondItems) {
                if(item == null) {
                    if(--nulls < 0) {
                        return false;
                    }
                } else if(set.TryGetValue(item, out int value)) {
                    int newValue = value - 1;
                    if(newValue == 0) {
                        set.Remove(item);
                    } else {
                        set[item] = newValue;
                    }
                } else {
                    // An item in the second sequence that is missing, or seen more often than in
                    // the first, ends the check at once.
                    return false;
                }
            }

            // Leftover counts mean the first sequence had items the second lacked.
            return set.Count == 0 && nulls == 0;
        }

        /// <summary>
        /// ÀÎ¼ö¿ø¼Ò 1°³¸¦ Á¦¿ÜÇÑ ¸ðµç ¿ø¼Ò¸¦ Æ÷ÇÔÇÏ´Â »õ·Î¿î IEnumerable ÇüÁ¤Ä¡¸¦ ¹ÝÈ¯Çö
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="source">Except ¿¬»êÇÏ·Á´Â ÇÏÀ§Ç×¸ñ ¸ñ·Ï</param>
        /// <param name="item">Except ¿¬»êÀÌ ´ë»óÀÌ µÇ´Â ÇÏÀ§Ç×¸ñ</param>
        /// <returns>except ¿¬»êÀÌ ÀûÀüµÈ »õ·Î¿î IEnumerable ÇüÁ¤Ä¡</returns>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T item) {
            // Unlike Enumerable.Except, repeated items stay, so { 1, 1, 2 }.Except(2) gives { 1, 1 }.
            return source.Where(x => !EqualityComparer<T>.Default.Equals(x, item));
        }

        /// <summary>
        /// NullÀÎ °ªµéÀ» Á¦¿ÜÇÑ »õ·Î¿î IEnumerable ÇüÁ¤Ä¡¸¦ ¹ÝÈ¯Çö
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§ Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="source">Except ¿¬»êÇÏ·Á´Â ÇÏÀ§Ç×¸ñ ¸ñ·Ï</param>
        /// <returns>Null °ªÀÌ »èÁ¦µÈ new IEnumerable ÇüÁ¤Ä¡</returns>
        public static IEnumerable<T> ExceptNull<T>(this IEnumerable<T> source) {
            return source.WhereNotNull();
        }

        public static IEnumerable<T> InsertSeparator<T>(this IEnumerable<T> source, T separator) {
            using(var enumerator = source.GetEnumerator()) {
                // An empty source gives nothing and a single item gives no separator; three items
                // give a, s, b, s, c.
                if(enumerator.MoveNext()) {
                    yield return enumerator.Current;
                }
                while(enumerator.MoveNext()) {
                    yield return separator;
                    yield return enumerator.Current;
                }
            }
        }

        /// <summary>
        /// ³¡¿¡ ½ÀµéÀ» pushÇÏ¿© »õ·Î¿î ¿ø¼ÒºÎÅÍ ¿¬°áµÇ´Â ½ÇÇàÇü IEnumerable Ë÷Òý¿Í ÇÔ²² ±³Ã¼µÇ´Â synetax¿¡ ÀÇÇÑ »õ ÇüÁ¤Ä¡. À§ Ç×¸ñ ¿¹½Ã°¡ ÀÌ .C Access.Except ¸¦ ÀÌ¿ëÇÔ(swiftÀÇ Concat¸¸)
        /// </summary>
        /// <typeparam name="T">¿¬»êÇÏ´Â Enumerable ¸ñ·ÏÀÇ Ç×¸ñ Å¸ÀÔ</typeparam>
        /// <param name="source">¿¬»êÇÏ´Â Enumerable ¸ñ·Ï</param>
        /// <param name="newItem">ÇÔ²² ¿¬°áµÉ ½ÃÄö½º</param>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T newItem) {
            foreach(var item in source) {
                yield return item;
            }
            yield return newItem;
        }
        /// <summary>
        /// »õ·Î¿î ¿ø¼Ò IEnumerable ¸ñ·ÏÀ» ³¡¿¡ Ãß°¡ÇÏ¿´À¸³ª, ÁßÃ¸ÀÌ¶ó ´É¼ºÀÌ À£¾÷´ÏÇÔÀ» ÀÎÁöÇÏ¼¼¿ä
        /// </summary>
        /// <typeparam name="T">Ãß°¡ ¶Ç´Â ÁßÃ¸ ¿©ºÎ¸¦ °Ë»çÇÒ »õ ¿ø¼ÒÀÇ Å¸ÀÔ</typeparam>
        /// <param name="source">±âÁ¸ ¿ø¼Ò ¸ñ·Ï</param>
        /// <param name="condition">Ãß°¡ ¿©ºÎ ÆÇ´ÜÁ¶°Ç</param>
        /// <param name="newItem">Ãß°¡ ¶Ç´Â ÁßÃ¸ ¿©ºÎ¸¦ °Ë»çÇÒ »õ ¿ø¼Ò</param>
        public static IEnumerable<T> AppendIf<T>(this IEnumerable<T> source, bool condition, T newItem) {
            if(condition) {
                return source.Append(newItem);
            }
            return source;
        }

        /// <summary>
        /// IEnumerableÀÇ ±æÀÌ¸¦ ¼öÇàÇÕ´Ï´Ù.
        /// ICollection ÀÌ ±¸ÇöµÇ¾î ÀÖÀ»°æ¿ì Count ¼Ó¼ºÀ» È£ÃâÇÏ¸ç, ÀÌ·¯ÇÑ °æ¿ì Cast Execution °í·Á
        /// </summary>
        /// <param name="source">±æÀÌ¸¦ ¼ÂÀÕÇÏ·Á´Â ÇÏÀ§Ç×¸ñ ¸ñ·Ï</param>
        /// <returns>ÇÏÀ§Ç×¸ñÀÇ ¼ö</returns>
        public static int Count(this System.Collections.IEnumerable source) {
            if(source is System.Collections.ICollection collection) {
                return collection.Count;
            }
            // Sequences without ICollection are fully enumerated to count them.
            return Enumerable.Count(source.Cast<object>());
        }

        /// <summary>
        /// ´ë»ó Á¾¼ÓÀÚ IEnumerable{TDepent} °¡ ÀÎ¼ö·Î Á¸ÀçÇÏ´Â Ç×¸ñÀÎ°¡
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="item">Á¡°ËÇÒ ÀÎ¼ö Ç×¸ñ</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True => ´ë»ó ÀÎ¼ö°¡ mannyEnum ¸®½ºÆ®¿¡ ÀÖÀ½.</returns>
        public static bool In<T>(this T item, IEnumerable<T> items) {
            return items.Contains(item);
        }

        /// <summary>
        /// ´ë»ó Á¾¼ÓÀÚ IEnumerable{TDepent} °¡ ÀÎ¼ö·Î Á¸ÀçÇÏ´Â Ç×¸ñÀÎ°¡
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="item">Á¡°ËÇÒ ÀÎ¼ö Ç×¸ñ</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True => ´ë»ó ÀÎ¼ö°¡ mannyEnum ¸®½ºÆ®¿¡ ÀÖÀ½.</returns>
        public static bool In<T>(this T item, params T[] items) {
            return items.Contains(item);
        }

        /// <summary>
        /// ´ë»ó Á¾¼ÓÀÚ IEnumerable{TDepent} °¡ ÀÎ¼ö·Î Á¸ÀçÇÏ´Â Ç×¸ñÀÎ°¡
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="item">Á¡°ËÇÒ ÀÎ¼ö Ç×¸ñ</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True´Â ´ë»ó ÀÎ¼ö°¡ itemsÀÌ °¡ÁøÇ×¸ñ¿¡ ÀÖÀ½ False°¡ µé¾îÀÖÀ»°æ¿ì</returns>
        public static bool NotIn<T>(this T item, params T[] items) {
            return !items.Contains(item);
        }

        /// <summary>
        /// ºÒÇÊ¿äÇÑ ÀçColletionÈ­ ÁøÇà½Ã º¹Àâµµ °¡ÁßÄ¡¸¦ °¨¼Ò½ÃÅ°±â À§ÇÏ¿©, enumerable.ToList{T}ÀÇ º¸´Ù °¡º­¿î ÇüÁ¤Ä¡ µüÇÁ¿ë. ±âÁ¸ÀÇ ICollection{T}, IList{T}, System.Array µî¿¡ ReadOnlyConllection ±â´É¿¡ »õ·Î¿î Ç×¸ñ Ãß°¡ ºÒ°¡·Î °¡Á³°í ÀÖÀ»°æ¿ì. »õ·Î¿î ReadOnlyCollectionWrapper{T}·Î Ã¼ÀÎ ÈÄ¿¡ ¹ÝÈ¯ÇÔ
        /// </summary>
        /// <typeparam name="T">ÇÏÀ§Ç×¸ñÀÇ Å¸ÀÔ</typeparam>
        /// <param name="enumerable">ToReadOnlyCollectionÁøÇàÇÒ ÄÝ·º¼Ç</param>
        public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this IEnumerable<T> enumerable) {
            // ÀÌ¹Ì ICollection{T} ³ª IList{T} Èá¼ÖÄÃ·º¼Ç °´Ã¼°¡ µé¾î ¿ÔÀ»°æ¿ì(ICollection{T}, IList{T}) 
            if(enumerable is IReadOnlyCollection<T> readOnlyCollection) {
                // Read-only collections are returned as they are, not copied, so later changes to
                // them stay visible.
                return readOnlyCollection;
            }
            if(enumerable is ICollection<T> iCollection) {
                // Wraps the collection without copying it, so the view follows later changes to
                // it.
                return new Collections.ReadOnlyCollectionWrapper<T>(iCollection);
            }
            // ÀÌ¹Ì ReadOnlyCollection{T} ÇüÅÂ°¡ ÀÖÀ½ÀÇ ¿©ºÎ¿Í »ó°ü¾øÀÌ IEnumerable{T} ÀÎÅÍÆäÀÌ½ºÀÎ°æ¿ì, µÚ¿¡ ½ÃÅ°Áö ¸»°Í. »õ·Î¿î ICollection{T}À» ¸¸µê,
            return new Collections.ReadOnlyCollectionWrapper<T>(enumerable.ToArray());
        }

        public static void DisposeAll(this IDictionary dictionary) {
            // Values are disposed before keys; entries of either that are not IDisposable are
            // skipped by OfType.
            DisposeAll(dictionary.Values);
            DisposeAll(dictionary.Keys);
        }

        public static void DisposeAll(this IEnumerable<IDisposable> enumerable) {
            foreach(IDisposable item in enumerable) {
                item.Dispose();
            }
        }

        public static void DisposeAll(this System.Collections.IEnumerable enumerable) {
            DisposeAll(enumerable.OfType<IDisposable>());
        }

        public static bool HasDuplicate<T>(this IEnumerable<T> items, out T duplicate) {
            // Uses the default equality comparer and returns on the first repeat, so only the
            // second occurrence is reported.
            var seen = new HashSet<T>();
            foreach(T item in items) {
                if(!seen.Add(item)) {
                    duplicate = item;
                    return true;
                }
            }
            // When there is no duplicate, duplicate holds default(T), so the return value is what
            // tells the cases apart.
            duplicate = default(T);
            return false;
        }

        public delegate TValue DictionaryCollisionResolveDelegate<in TKey, TValue>(TKey key, TValue firstValue, TValue secondValue);
    }
}
