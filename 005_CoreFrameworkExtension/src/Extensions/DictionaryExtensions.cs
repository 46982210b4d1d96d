/*
 * Lookup helpers for IDictionary. There are get-or-create variants that store a missing value, and
 * get-or-default variants that do not. Each does one TryGetValue, then either returns the hit or
 * handles the miss. The file also has a shallow copy and a string dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Framework.Extension.Extensions
{
    public static class DictionaryExtensions
    {
        public static TValue GetOrCreateItem<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey)
            where TValue : new()
        {
            // A new TValue is created and stored only on a miss, so later calls with the same key
            // return the same instance.
            if (!dictionary.TryGetValue(itemKey, out var value))
            {
                value = new TValue();
                dictionary[itemKey] = value;
            }

            return value;
        }

        public static TValue GetOrCreateItem<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey,
            Func<TValue> creator)
        {
            if (!dictionary.TryGetValue(itemKey, out var value))
            {
                // The creator runs only on a miss. Its result, even null, is stored, so it is not
                // called again for that key.
                value = creator();
                dictionary[itemKey] = value;
            }

            return value;
        }

        public static TValue GetOrCreateItem<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey,
            Func<TKey, TValue> creator)
        {
            if (!dictionary.TryGetValue(itemKey, out var value))
            {
                value = creator(itemKey);
                dictionary[itemKey] = value;
            }

            return value;
        }

        public static TValue GetItemOrThrow<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey,
            Func<Exception> exceptionFactory)
        {
            if (!dictionary.TryGetValue(itemKey, out var value))
            {
                // The factory runs only on a miss, so building the exception costs nothing when
                // the key exists.
                throw exceptionFactory();
            }

            return value;
        }

        public static TValue? GetItemOrDefault<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey)
        {
            // On a miss, TryGetValue leaves default(TValue), which is returned.
            dictionary.TryGetValue(itemKey, out var tempValue);
            return tempValue;
        }

        public static TValue GetItemOrDefault<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey,
            TValue @default)
        {
            return dictionary.TryGetValue(itemKey, out var tempValue)
                ? tempValue
                : @default;
        }
        
        public static TValue GetItemOrDefault<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary,
            TKey itemKey,
            Func<TValue> defaultValueFactory)
        {
            // The factory runs on each miss, and its result is not stored in the dictionary,
            // unlike GetOrCreateItem.
            return dictionary.TryGetValue(itemKey, out var tempValue)
                ? tempValue
                : defaultValueFactory();
        }
        
        public static Dictionary<TKey, TValue> CopyDictionary<TKey, TValue>(
            this IEnumerable<KeyValuePair<TKey, TValue>> dictionary)
        {
            // Builds a new Dictionary with the default key comparer. Duplicate keys in the source
            // make ToDictionary throw ArgumentException.
            return dictionary.ToDictionary(pair => pair.Key, pair => pair.Value);
        }
        
        public static string AsString<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary)
        {
            // Produces text such as "a = 1; b = 2". An empty dictionary gives an empty string.
            return string.Join("; ", dictionary.Select(x => $"{x.Key} = {x.Value}"));
        }
    }
}
