/*
 * Formats a version with four or three components; Version.ToString throws ArgumentException if
 * the version has fewer.
 */
using System;
using JetBrains.Annotations;

namespace miriNex.Setup.Extensions
{
	public static class VersionExtensions
	{
		[NotNull]
		public static string ProductFormat([NotNull] this Version version)
		{
			return version.ToString(4);
		}

		[NotNull]
		public static string ProductFormatForTitle([NotNull] this Version version)
		{
			return version.ToString(3);
		}
	}
}
