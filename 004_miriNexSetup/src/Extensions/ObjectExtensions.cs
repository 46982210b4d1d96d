/*
 * Returns a reference unchanged, or throws NullReferenceException naming the optional label when
 * it is null.
 */
using System;

namespace miriNex.Setup.Extensions
{
	internal static class ObjectExtensions
	{
		public static T NotNull<T>(this T instanceOrNull, string name = null) where T: class
		{
			if (instanceOrNull == null)
				throw new NullReferenceException($"reference {name} is null but must not be");
			return instanceOrNull;
		}
	}
}
