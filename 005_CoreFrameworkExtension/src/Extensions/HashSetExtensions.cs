/*
 * Adds or removes each element of a sequence one at a time; duplicates on add and absent items on
 * remove are ignored.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Extensions;

public static class HashSetExtensions
{
	public static void AddRange<T>(this HashSet<T> collection, IEnumerable<T> items)
	{
		foreach (T item in items)
		{
			collection.Add(item);
		}
	}

	public static void RemoveRange<T>(this HashSet<T> collection, IEnumerable<T> items)
	{
		foreach (T item in items)
		{
			collection.Remove(item);
		}
	}
}
