/*
 * Tests Windows shell shortcuts. ShellLinkBuilder writes a .lnk file, and ShellShortcutLoader
 * reads it back as an editable shortcut whose Save writes changes. Loading gives null for missing
 * files and for files without the exact .lnk extension.
 */
using miriNex.Setup.FileSystem;
using miriNex.Setup.Shell;

namespace miriNex.Setup.Core.Tests;

public class S10ShortcutTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    [Fact]
    public void BuiltShortcutLoadsBackAndSavesChanges()
    {
        var path = Path.Combine(_folder, "miriNex.lnk");
        new ShellLinkBuilder(path, "/opt/miriNex/miriNex.exe", "--profile default") { WorkingDirectory = "/opt/miriNex", Description = "miriNex" }.SafeSave();
        var loader = new ShellShortcutLoader(new SetupFileSystemService());

        var shortcut = loader.Load(path);
        Assert.Equal(("/opt/miriNex/miriNex.exe", "--profile default", "/opt/miriNex"), (shortcut.Target, shortcut.Arguments, shortcut.WorkingDirectory));

        shortcut.Target = "/opt/miriNex/app_4.8.1.250/miriNex.exe";
        // Save must write to the loaded file's own path, since the next load reads from the same
        // path.
        shortcut.Save();
        Assert.Equal("/opt/miriNex/app_4.8.1.250/miriNex.exe", loader.Load(path).Target);
    }

    [Theory]
    [InlineData("missing.lnk")]
    [InlineData("miriNex.txt")]
    [InlineData("miriNex.LNK")]
    public void OnlyExistingLnkFilesLoad(string fileName)
    {
        var path = Path.Combine(_folder, fileName);
        if (fileName != "missing.lnk")
            new ShellLinkBuilder(path, "/opt/miriNex/miriNex.exe").SafeSave();

        Assert.Null(new ShellShortcutLoader(new SetupFileSystemService()).Load(path));
    }

    [Fact]
    public void BuilderRefusesABlankPath()
    {
        // Both a blank path and a null target throw InvalidOperationException at SafeSave.
        Assert.Throws<InvalidOperationException>(() => new ShellLinkBuilder(" ", "/opt/miriNex/miriNex.exe").SafeSave());
        Assert.Throws<InvalidOperationException>(() => new ShellLinkBuilder(Path.Combine(_folder, "a.lnk"), null).SafeSave());
    }

    public void Dispose() => Directory.Delete(_folder, true);
}
