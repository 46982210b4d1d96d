/*
 * Tests the manifest embedded in the test assembly. It is written, read back and written again
 * with identical bytes, and all its URLs point at the loopback address.
 */
using miriNex.Setup.Metadata;

namespace miriNex.Setup.Core.Tests;

public class S04ManifestTests
{
    [Fact]
    public void EmbeddedManifestReadsAndRoundTripsThroughWrite()
    {
        var manifest = Manifest.GetFromExecutingAssembly();
        using var written = new MemoryStream();
        // Comparing the two written streams shows that writing is stable across a read, not that
        // it reproduces the embedded bytes.
        manifest.Write(written);
        written.Position = 0;
        var readBack = Manifest.Read(written);
        using var rewritten = new MemoryStream();
        readBack.Write(rewritten);

        Assert.True(manifest.GetVersion().Build >= 0);
        Assert.StartsWith("http://127.0.0.1:", manifest.ObdaViaUrl);
        Assert.All(manifest.InstallerRootUrls, url => Assert.StartsWith("http://127.0.0.1:", url));
        Assert.Contains(manifest.Entries, entry => entry.Platform == ManifestEntryPlatform.X64 && entry.DefaultTarget.Length > 0);
        Assert.Equal(written.ToArray(), rewritten.ToArray());
        Assert.Equal(manifest.Entries.Length, readBack.Entries.Length);
        Assert.Equal(manifest.NetVersion, readBack.NetVersion);
    }
}
