using System.IO;

namespace Core.Framework.Extension.Implementation.FileManagement
{
	/// <summary>
	/// <see cref="FileAttributes"/> extension methods.
	/// </summary>
	public static class FileAttributesExtensions
	{
		/// <summary>
		/// Determines whether the specified <paramref name="fileAttributes"/> has
		/// <see cref="FileAttributes.Hidden"/> attribute.
		/// </summary>
		public static bool ContainsHiddenAttribute(this FileAttributes fileAttributes)
		{
			// The Hidden flag is tested with a mask, so other attributes set alongside it do not
			// affect the result.
			return (fileAttributes & FileAttributes.Hidden) > 0;
		}
	}
}
