/*
 * Picks the manifest's application name when its flag says so, and otherwise its product name.
 */
using miriNex.Setup.Metadata;

namespace miriNex.Setup.Extensions
{
	public static class ManifestExtensions
	{
		public static string GetApplicationOrProductName(this Manifest manifest)
		{
			return manifest.UseApplicationNameInsteadOfProductName ? manifest.ApplicationName : manifest.ProductName;
		}
	}
}
