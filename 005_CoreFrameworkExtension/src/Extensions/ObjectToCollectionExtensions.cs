/*
 * Each call wraps one value, null included, in a fresh single-element array or List<T>.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Core.Framework.Extension.Extensions
{
	public static class ObjectToCollectionExtensions
	{
		public static T[] AsArray<T>(this T element)
		{
			return new[] { element };
		}

		public static List<T> AsList<T>(this T element)
		{
			return new List<T> { element };
		}
	}
}
