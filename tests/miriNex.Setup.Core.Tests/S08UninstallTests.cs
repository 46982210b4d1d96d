/*
 * Tests the uninstall registry entry under the current user. Properties are written and read back
 * in their stored form, startup profiles are saved, and the key is backed up, restored and
 * removed. Each test uses a key name with a new Guid so runs can't collide, and removes its key at
 * the end.
 */
using miriNex.Setup.Registry;

namespace miriNex.Setup.Core.Tests;

public class S08UninstallTests
{
    [Fact]
    public void UninstallEntryIsWrittenReadBackBackedUpAndRestored()
    {
        var name = "miriNex-" + Guid.NewGuid();
        var section = new UninstallSection(name)
        {
            DisplayName = "miriNex",
            DisplayVersion = new Version(4, 8, 1, 250),
            EstimatedSize = 5_000_000,
            NoModify = true,
            InstallDate = new DateTime(2024, 1, 5, 13, 30, 0),
            Is64Bit = false,
        };
        section.Write();
        section.SetStartupProfiles([new UninstallSectionStartupProfileRecord("default", "/links/default.lnk"), new UninstallSectionStartupProfileRecord("a|b", "/links/ab.lnk")]);

        var readBack = new UninstallSection(name);
        Assert.True(readBack.Exists);
        Assert.Equal("miriNex", readBack.DisplayName);
        Assert.Equal(new Version(4, 8, 1, 250), readBack.DisplayVersion);
        // 5,000,000 bytes read back as 4882 × 1024, as if stored in whole kilobytes with the
        // remainder dropped (5,000,000 / 1024 ≈ 4882.8).
        Assert.Equal(4882 * 1024, readBack.EstimatedSize);
        Assert.True(readBack.NoModify);
        Assert.False(readBack.NoRepair);
        // Only the date survives; the time of day is dropped.
        Assert.Equal(new DateTime(2024, 1, 5), readBack.InstallDate);
        Assert.False(readBack.Is64Bit);
        // A property that was never set reads as null.
        Assert.Null(readBack.Publisher);
        // Of the two profiles only "default" reads back, and the next line confirms that the one
        // with "|" in its key is not returned.
        Assert.Equal("/links/default.lnk", Assert.Single(readBack.GetStartupProfiles(), profile => profile.ProfileKey == "default").LinkPath);
        Assert.Single(readBack.GetStartupProfiles());

        // The original entry is backed up, a changed entry is written, and the backup is restored.
        // Reload is needed because readBack still holds the changed name in memory.
        readBack.BackupRegistryKey();
        readBack.DisplayName = "broken update";
        readBack.Write();
        readBack.RestoreBackupRegistryKey();
        readBack.Reload();
        Assert.Equal("miriNex", readBack.DisplayName);

        readBack.RemoveBackupRegistryKey();
        readBack.Remove();
        Assert.False(new UninstallSection(name).Exists);
        // The backup lives in a sibling key named after the entry with "_backup" appended, and it
        // must be gone.
        Assert.Null(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(UninstallSection.UninstallRegistryPath + @"\" + name + "_backup"));
    }

    [Fact]
    public void AShortDisplayVersionIsWrittenAndReadBack()
    {
        // A three-part version must read back equal, without gaining a fourth component.
        var version = "4.8.1";
        var name = "miriNex-" + Guid.NewGuid();
        new UninstallSection(name) { DisplayName = "miriNex", DisplayVersion = Version.Parse(version) }.Write();

        var section = new UninstallSection(name);

        Assert.Equal(Version.Parse(version), section.DisplayVersion);
        section.Remove();
    }

    [Fact]
    public void ValuesOfAnotherKindReadAsMissing()
    {
        var name = "miriNex-" + Guid.NewGuid();
        new UninstallSection(name) { DisplayName = "miriNex" }.Write();
        // Overwrites values with the wrong registry kinds: a DWord for the version, and strings
        // for the flag and the date.
        using (var key = new UninstallSection(name).OpenRegistryKey())
        {
            key.SetValue("DisplayVersion", 4, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("NoModify", "1", Microsoft.Win32.RegistryValueKind.String);
            key.SetValue("InstallDate", "05.01.2024", Microsoft.Win32.RegistryValueKind.String);
        }

        var section = new UninstallSection(name);

        Assert.Equal("miriNex", section.DisplayName);
        // Values of the wrong kind read as missing, giving null, false and DateTime.MinValue,
        // instead of being converted.
        Assert.Null(section.DisplayVersion);
        Assert.False(section.NoModify);
        Assert.Equal(DateTime.MinValue, section.InstallDate);
        section.Remove();
    }
}
