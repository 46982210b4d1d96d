using System.IO;

// ReSharper disable once CheckNamespace

namespace Core.Framework.Extension.Extensions
{
	/// <summary>
	/// Extensions for converting strings to valid Mutex names.
	/// </summary>
	public static class MutexExtensions
	{
		/// <summary>
		/// Convert a path to a mutex name. Replaces all characters that cannot be used in a <see cref="System.Threading.Mutex"/> name with the underscore (_) character.
		/// </summary>
		/// <param name="path">path to use as the mutex name.</param>
		/// <returns>string that can be used for the mutex name.</returns>
		/// <remarks>The format of the outputted string is not defined, and may change in future releases.</remarks>
		public static string ToMutexName(this string path)
		{
			// Only separator characters are replaced, so "C:\data\a.txt" becomes "C__data_a.txt";
			// different paths differing only by separator type map to the same name.
			return path
				.Replace(Path.VolumeSeparatorChar, '_')
				.Replace(Path.DirectorySeparatorChar, '_')
				.Replace(Path.AltDirectorySeparatorChar, '_');
		}
	}
}
