using Core.Framework.Extension.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Core.Framework.Extension.Extensions
{
    /// <summary>
    /// <see cref="IEnumerable{T}"/> 형으로서나 사용되는 머신러닝의 지향성을 보여주지 않고 사용법의 편리성에 주력하는 확장메소드
    /// </summary>
    [DebuggerStepThrough]
    public static class EnumerableExtensions
    {
        /// <summary>
        /// IEnumerable{T}의 모든 하위항목에 대해 특정 메소드를 실행합니다.
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="items">ForEach로 수행하는 하위항목</param>
        /// <param name="act">수행할 메소드</param>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> act) {
            // Runs eagerly and in source order; a null items throws here, unlike IndexOf, which
            // returns -1 for null.
            foreach(T item in items) {
                act(item);
            }
        }

        /// <summary>
        /// IEnumerable{T}의 모든 하위항목에 대해 특정 메소드를 실행합니다. index와 함께 수행가능합니다.
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="items">ForEach로 수행하는 하위항목</param>
        /// <param name="act">수행할 메소드</param>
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
        /// IEnumerable{T}의 하위 항목중 수행 메소드 조건을 만족하는 하위 항목의 Index를 수행합니다.
        /// 정해진 메소드를 만족하지 못하는 경우 -1을 반환합니다.
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="items">IndexOf로 수행하는 하위항목</param>
        /// <returns>제공한 predicate가 추가한 일치하는 하위 항목의 Index / 없을시 -1</returns>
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
        /// IEnumerable{T}의 하위 항목중 수행 메소드 조건을 만족하는 하위 항목의 Index를 수행합니다.
        /// 정해진 메소드를 만족하지 못하는 경우 -1을 반환합니다.
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="items">IndexOf로 수행하는 하위항목</param>
        /// <returns>제공한 predicate가 추가한 일치하는 하위 항목의 Index / 없을시 -1</returns>
        public static int IndexOf<T>(this IEnumerable<T> items, T value) {
            // Delegates to the predicate overload, so equality is Object.Equals and not any
            // IEquatable or custom comparer.
            return IndexOf(items, item => Object.Equals(value, item));
        }

        /// <summary>
        /// IEnumerable{T}의 하위 항목중 수행 메소드 조건을 만족하는 하위 항목의 Index를 수행합니다.
        /// 정해진 메소드를 만족하지 못하는 경우 -1을 반환합니다.
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="items">IndexOf로 수행하는 하위항목</param>
        /// <param name="predicate">IndexOf Á¶°Ç¹®</param>
        /// <returns>제공한 predicate가 추가한 일치하는 하위 항목의 Index / 없을시 -1</returns>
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
        /// IEnumerable{T}의 하위 항목중 수행 메소드 조건을 만족하는 하위 항목의 마지막 Index를 리턴합니다.
        /// 조건에 맞으는 항목이 없는 경우 -1을 반환합니다.
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="items">LastIndexOf로 수행하는 하위항목</param>
        /// <param name="predicate">LastIndexOf Á¶°Ç¹®</param>
        /// <returns>제공한 predicate가 추가한 일치하는 하위 항목의 Index / 없을시 -1</returns>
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
        /// IEnumerable{T}의 하위항목에 대해 분할자로 string.Concat를 수행합니다.
        /// 기본적와 달리 분할자를 종료 문자로 붙이지 않이며, 단지 동일한 분할자로 분리합니다
        /// </summary>
        /// <example>new List{string}{"ABC"; "DEF"}.ToString(", ") // == "ABC, DEF" (ABC, DEF, ´Â ¾Æ´Ô)</example>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="items">분할자를 표시할 하위항목</param>
        /// <param name="separator">분할자</param>
        public static string JoinToString<T>(this IEnumerable<T> items, string separator = "") {
            // The separator only goes between items, so { "ABC", "DEF" } with ", " gives "ABC,
            // DEF", and an empty sequence gives an empty string.
            return string.Join(separator, items);
        }

        /// <summary>
        /// 머신러닝의 zip 상위 버전으로, enumerable에 대한 key별로 그룹한 dictionary를 생성.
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
        /// 반복문과 Hash를 사용하여 IEnumerable{T} 의 모든 항목을 중개하는 형식로 HashSet을 생성
        /// </summary>
        /// <typeparam name="T">HashSet »ý¼º ¼Ò½ºÀÇ Ç×¸ñ Å¸ÀÔ</typeparam>
        /// <param name="items">HashSet 생성에 사용할 항목들</param>
        /// <param name="comparer">양쪽 인자가 동일한지 판단하는 동등형 비교기를 정의하는 로앱자</param>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> items, IEqualityComparer<T> comparer = null) {
            // A null comparer falls back to the default equality comparer, and duplicates in items
            // are dropped.
            return new HashSet<T>(items, comparer);
        }

        /// <summary>
        /// Null 값을 하위 항목에서 제거합니다.
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="enumerable">Null 하위 항목을 제거 할 하위 항목의 목록</param>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> enumerable) {
            foreach(var item in enumerable) {
                if(item != null) {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Null 값을 하위 항목에서 제거합니다.
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="enumerable">Null 하위 항목을 제거 할 하위 항목의 목록</param>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> enumerable) where T : struct {
            foreach(var item in enumerable) {
                if(item != null) {
                    yield return item.Value;
                }
            }
        }

        /// <summary>
        /// List{T}의 GetRange(index, count)을 ReadOnlylist/BigList 등 인터페이스 상태에 있는 것도이 편중적과 속도를 견지 하기 위하여 구현합니다. 
        /// </summary>
        /// <typeparam name="T">추출할 IList 항목 타입</typeparam>
        /// <param name="list">인터페이스 목록</param>
        /// <param name="index">추출하고자 하는 것이 시작되는 Index</param>
        /// <param name="count">추출하고자 하는 Index의 갯수</param>
        /// <returns>추출된 항목들을 표현하는 배열</returns>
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
        /// List{T}의 GetRange(index, count)를 LinkedList가 가지고 있지 않으므로 동일한 함수를 제공합니다.
        /// </summary>
        /// <typeparam name="T">추출하고자 하는 LinkedList{T} 예소의 타입</typeparam>
        /// <param name="linkedList">추출 대상의 LinkedList{T}</param>
        /// <param name="index">추출하고자 하는 것이 시작되는 Index</param>
        /// <param name="count">추출하고자 하는 Index의 갯수</param>
        /// <returns>추출된 항목들을 표현하는 배열</returns>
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
        /// Count 프로퍼티를 실행하는 관점에서 Array형태의 RelayedEnumerable 에 대해 더 로드가 후하다 판단
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="items">Count 프로퍼티를 실행할 대상</param>
        /// <returns>Collection<T> 를 구현하는 연속 값일때 Count==0 인자 False, 그 외에는 True</returns>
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
        /// IList의 null상태 ’또는 IList의 하위항목이 존재하지 않음을 체크합니다.
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="items">Å¸°Ù IList</param>
        /// <returns>IList의 null상태 ’또는 IList의 하위항목이 존재하지 않음</returns>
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
        /// 양기를 사용하여 하위 항목들이 서로간인지 비교합니다. (순차적인 동치성 중시함)같은 갯수로 있는지 체크하는 능력이 포함되어 있으므로, 사용시 유의 요하며, 더 간단한 동치성만 체크시에는 SequenceEqual를 이용하십시오.
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="x">비교할 하위항목묻음 A</param>
        /// <param name="y">비교할 하위항목묻음 B</param>
        /// <returns>순간 구성요소 무시하고 동일성 판단하여 true반송동일할 하위 항목인가 판단, 그렇지 않으면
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
        /// 인수원소 1개를 제외한 모든 원소를 포함하는 새로운 IEnumerable 형정치를 반환현
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="source">Except 연산하려는 하위항목 목록</param>
        /// <param name="item">Except 연산이 대상이 되는 하위항목</param>
        /// <returns>except 연산이 적전된 새로운 IEnumerable 형정치</returns>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T item) {
            // Unlike Enumerable.Except, repeated items stay, so { 1, 1, 2 }.Except(2) gives { 1, 1 }.
            return source.Where(x => !EqualityComparer<T>.Default.Equals(x, item));
        }

        /// <summary>
        /// Null인 값들을 제외한 새로운 IEnumerable 형정치를 반환현
        /// </summary>
        /// <typeparam name="T">하위 항목의 타입</typeparam>
        /// <param name="source">Except 연산하려는 하위항목 목록</param>
        /// <returns>Null 값이 삭제된 new IEnumerable 형정치</returns>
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
        /// 끝에 습들을 push하여 새로운 원소부터 연결되는 실행형 IEnumerable 乞多와 함께 교체되는 synetax에 의한 새 형정치. 위 항목 예시가 이 .C Access.Except 를 이용함(swift의 Concat만)
        /// </summary>
        /// <typeparam name="T">연산하는 Enumerable 목록의 항목 타입</typeparam>
        /// <param name="source">연산하는 Enumerable 목록</param>
        /// <param name="newItem">함께 연결될 시퀀스</param>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T newItem) {
            foreach(var item in source) {
                yield return item;
            }
            yield return newItem;
        }
        /// <summary>
        /// 새로운 원소 IEnumerable 목록을 끝에 추가하였으나, 중첩이라 능성이 웰업니함을 인지하세요
        /// </summary>
        /// <typeparam name="T">추가 또는 중첩 여부를 검사할 새 원소의 타입</typeparam>
        /// <param name="source">±âÁ¸ ¿ø¼Ò ¸ñ·Ï</param>
        /// <param name="condition">Ãß°¡ ¿©ºÎ ÆÇ´ÜÁ¶°Ç</param>
        /// <param name="newItem">추가 또는 중첩 여부를 검사할 새 원소</param>
        public static IEnumerable<T> AppendIf<T>(this IEnumerable<T> source, bool condition, T newItem) {
            if(condition) {
                return source.Append(newItem);
            }
            return source;
        }

        /// <summary>
        /// IEnumerable의 길이를 수행합니다.
        /// ICollection 이 구현되어 있을경우 Count 속성을 호출하며, 이러한 경우 Cast Execution 고려
        /// </summary>
        /// <param name="source">길이를 셋잇하려는 하위항목 목록</param>
        /// <returns>하위항목의 수</returns>
        public static int Count(this System.Collections.IEnumerable source) {
            if(source is System.Collections.ICollection collection) {
                return collection.Count;
            }
            // Sequences without ICollection are fully enumerated to count them.
            return Enumerable.Count(source.Cast<object>());
        }

        /// <summary>
        /// 대상 종속자 IEnumerable{TDepent} 가 인수로 존재하는 항목인가
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} 항목의 타입</typeparam>
        /// <param name="item">점검할 인수 항목</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True => 대상 인수가 mannyEnum 리스트에 있음.</returns>
        public static bool In<T>(this T item, IEnumerable<T> items) {
            return items.Contains(item);
        }

        /// <summary>
        /// 대상 종속자 IEnumerable{TDepent} 가 인수로 존재하는 항목인가
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} 항목의 타입</typeparam>
        /// <param name="item">점검할 인수 항목</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True => 대상 인수가 mannyEnum 리스트에 있음.</returns>
        public static bool In<T>(this T item, params T[] items) {
            return items.Contains(item);
        }

        /// <summary>
        /// 대상 종속자 IEnumerable{TDepent} 가 인수로 존재하는 항목인가
        /// </summary>
        /// <typeparam name="T">IEnumerable{T} 항목의 타입</typeparam>
        /// <param name="item">점검할 인수 항목</param>
        /// <param name="items">°Ë»çµÉ IEnumerable{T} ÀÎ½ºÅÏ½º</param>
        /// <returns>True는 대상 인수가 items이 가진항목에 있음 False가 들어있을경우</returns>
        public static bool NotIn<T>(this T item, params T[] items) {
            return !items.Contains(item);
        }

        /// <summary>
        /// 불필요한 재Colletion화 진행시 복잡도 가중치를 감소시키기 위하여, enumerable.ToList{T}의 보다 가벼운 형정치 딱프용. 기존의 ICollection{T}, IList{T}, System.Array 등에 ReadOnlyConllection 기능에 새로운 항목 추가 불가로 가졌고 있을경우. 새로운 ReadOnlyCollectionWrapper{T}로 체인 후에 반환함
        /// </summary>
        /// <typeparam name="T">하위항목의 타입</typeparam>
        /// <param name="enumerable">ToReadOnlyCollection진행할 콜렉션</param>
        public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this IEnumerable<T> enumerable) {
            // 이미 ICollection{T} 나 IList{T} 휼솔컬렉션 객체가 들어 왔을경우(ICollection{T}, IList{T}) 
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
            // 이미 ReadOnlyCollection{T} 형태가 있음의 여부와 상관없이 IEnumerable{T} 인터페이스인경우, 뒤에 시키지 말것. 새로운 ICollection{T}을 만듦,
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
