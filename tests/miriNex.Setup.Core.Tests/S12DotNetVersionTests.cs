/*
 * Builds a fake .NET Framework setup tree under the local-machine NDP registry key from a short
 * text form. It then asks DotNetVersionsDetector for the latest version and deletes the whole tree
 * afterwards, whether or not the assertion holds.
 */
using miriNex.Setup.Statistics;

namespace miriNex.Setup.Core.Tests;

public class S12DotNetVersionTests
{
    private const string NdpPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

    [Theory]
    [InlineData(@"v4\Full=Release:528040", "4.8 or later")]
    [InlineData(@"v4\Full=Release:461808", "4.7.2")]
    [InlineData(@"v4\Full=Install:1", "4.0 Full Profile")]
    [InlineData(@"v4\Full=Install:0,v4\Client=Install:1", "4.0 Client Profile")]
    [InlineData(@"v2.0.50727=SP:2,v3.5=SP:1,v3.0=SP:2,CDF=SP:0", "v3.5_sp1")]
    [InlineData(@"v3.5", "v3.5_sp0")]
    [InlineData("", "unknown")]
    public void HighestVersionComesFromTheNdpKeys(string keys, string version)
    {
        using (var ndp = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(NdpPath))
        {
            // Each comma-separated entry has the form "subkey=Name:Value". For example,
            // "v4\Full=Release:528040" creates v4\Full with the integer value Release = 528040. An
            // entry without "=", such as "v3.5", only creates the key, and the empty string
            // creates nothing.
            foreach (var key in keys.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(key => key.Split('=')))
            {
                using var subKey = ndp.CreateSubKey(key[0]);
                if (key.Length > 1)
                    subKey.SetValue(key[1].Split(':')[0], int.Parse(key[1].Split(':')[1]));
            }
        }

        try
        {
            Assert.Equal(version, new DotNetVersionsDetector().GetLatestVersion().Version);
        }
        finally
        {
            // The tree is removed in finally so that the next data row starts from an empty NDP
            // key.
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(NdpPath);
        }
    }
}
