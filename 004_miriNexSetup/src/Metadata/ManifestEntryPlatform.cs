/*
 * Platform a manifest entry applies to: any, x64 or x86.
 */
namespace miriNex.Setup.Metadata
{
    public enum ManifestEntryPlatform
    {
        Any,
        X64,
        X86
    }
}
