using System.Collections;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Core.Framework.Extension.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Indices from 0 through Count - 1 are in range; negative indices are always rejected.
		/// </summary>
		public static bool IsIndexInRange(this IList list, int index)
		{
			return index >= 0 && index < list.Count;
		}

		public static bool IsLast<T>(this IList<T> list, T item)
		{
			// Compares the last element itself, so an empty list has no last item and an
			// earlier duplicate does not hide it.
			return list.Count > 0 && EqualityComparer<T>.Default.Equals(list[list.Count - 1], item);
		}

		public static void ReverseContentWithoutBoxing<T>(this IList<T> list)
		{
			// Swaps from both ends inward; an odd-length middle element stays put, and empty
			// or one-element lists do nothing.
			for (int i = 0, j = list.Count - 1; i < j; i++, j--)
			{
				var value = list[i];
				list[i] = list[j];
				list[j] = value;
			}
		}
	}
}
