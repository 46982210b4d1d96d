/*
 * Builds fake ClickOnce deployment keys for a named application and a second one under the current
 * user's SideBySide 2.0 registry branch, then writes an UninstallSection. It checks that
 * ClickOnceUninstaller and RemoveRegistryKeys remove only the named application's keys, shortcuts
 * and section. Registry values are stored as ASCII bytes, and the keys refer to each other through
 * appid and identity strings built from the application name. HOME and the current directory point
 * at a temporary folder; Dispose restores them, deletes the folder and drops the whole SideBySide
 * branch.
 */
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using miriNex.Setup.ClickOnce;
using miriNex.Setup.ClickOnce.Steps;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Registry;

namespace miriNex.Setup.Tests;

[Collection("ProcessWide")]
public class U04ClickOnceCleanupTests : IDisposable
{
    private const string SideBySide = @"Software\Classes\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0";
    private readonly string _home = Directory.CreateTempSubdirectory().FullName;
    private readonly string _savedHome = Environment.GetEnvironmentVariable("HOME");
    private readonly string _savedDirectory = Environment.CurrentDirectory;

    [Fact]
    public void TheUninstallerRemovesTheNamedApplicationAndLeavesAnotherOne()
    {
        // Key patterns with {0} standing for the application name, checked after the uninstall for
        // both applications.
        string[] keys = [@"Marks\{0}_app", @"Marks\{0}_exe", @"Components\{0}_app", @"Components\{0}_exe", @"PackageMetadata\v1\{0}_app", @"StateManager\Applications\{0}_app", @"StateManager\Families\{0}_family", @"Visibility\{0}_app"];
        // The same key set is written for mirinex and for other, so only the application name
        // tells them apart.
        foreach (var application in new[] { "mirinex", "other" })
        {
            Key($@"Marks\{application}_app", ("appid", AppId(application)));
            // The exe mark refers back to the app mark through a value named
            // implication!<name>_app.
            Key($@"Marks\{application}_exe", ("appid", AppId(application)), ($"implication!{application}_app", string.Empty));
            Key($@"Components\{application}_app");
            Key($@"Components\{application}_exe");
            Key($@"PackageMetadata\v1\{application}_app", ("appid", AppId(application)));
            Key($@"StateManager\Applications\{application}_app", ("identity", Identity(application)));
            Key($@"StateManager\Families\{application}_family", ("LastRunVersion", Identity(application)));
            Key($@"Visibility\{application}_app", ("identity", Identity(application)));
        }

        var section = Section("mirinex");
        // Here the programs folder has no path of its own and stands for the current directory.
        Environment.SetEnvironmentVariable("HOME", _home);
        // Relative paths below resolve under this Programs folder inside the temporary home.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(_home, "Programs")).FullName;
        var fileSystem = new SetupFileSystem("Product");
        string[] shortcuts = [Path.Combine("Teldalio", "Suite", "miriNex.appref-ms"), Path.Combine("Teldalio", "Suite", "miriNex Support.url"), Path.Combine(fileSystem.UserDesktopFolderPath, "miriNex.appref-ms")];
        Directory.CreateDirectory(Path.Combine("Teldalio", "Suite"));
        // The other application's desktop shortcut is written but left out of shortcuts, because
        // it must survive.
        foreach (var shortcut in shortcuts.Append(Path.Combine(fileSystem.UserDesktopFolderPath, "other.appref-ms")))
            File.WriteAllText(shortcut, string.Empty);

        new ClickOnceUninstaller(section, fileSystem).Uninstall();

        Assert.All(keys, key => Assert.False(Exists(string.Format(key, "mirinex")), key));
        Assert.All(keys, key => Assert.True(Exists(string.Format(key, "other")), key));
        Assert.All(shortcuts, shortcut => Assert.False(File.Exists(shortcut), shortcut));
        // Removing both suite shortcuts must also remove the emptied Teldalio folder.
        Assert.False(Directory.Exists("Teldalio"));
        Assert.True(File.Exists(Path.Combine(fileSystem.UserDesktopFolderPath, "other.appref-ms")));
        // Reload reads the section again, so Exists reflects that the uninstall deleted it.
        section.Reload();
        Assert.False(section.Exists);
    }

    [Fact]
    public void AStepThatThrowsDoesNotStopTheStepsAfterIt()
    {
        Key(@"Marks\broken_app", ("appid", AppId("broken")));
        Key(@"Components\broken_app");
        var section = Section("broken");

        // A file system without folder paths makes the start-menu step throw.
        new ClickOnceUninstaller(section, DispatchProxy.Create<ISetupFileSystem, NullAnswers>()).Uninstall();

        // The registry step still ran after the step that threw.
        Assert.False(Exists(@"Marks\broken_app"));
        section.Reload();
        Assert.False(section.Exists);
    }

    [Fact]
    public void AMarkWithoutAComponentIsRemovedAlone()
    {
        Key(@"Marks\lonely_app", ("appid", AppId("lonely")));
        // A second mark depends on the app mark through an implication value, and lonely has no
        // Components key.
        Key(@"Marks\lonely_dep", ("implication!lonely_app", "x"));
        Key(@"Components\other_app");

        new RemoveRegistryKeys(Section("lonely")).Execute();

        Assert.False(Exists(@"Marks\lonely_app") || Exists(@"Marks\lonely_dep"));
        // The component that belongs to another application stays.
        Assert.True(Exists(@"Components\other_app"));
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = _savedDirectory;
        Environment.SetEnvironmentVariable("HOME", _savedHome);
        Directory.Delete(_home, true);
        // Passing false means no exception is thrown when a test never created the branch.
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(SideBySide, false);
    }

    private static string Identity(string application) => $"{application}.application, Culture=neutral, PublicKeyToken=1234567890abcdef, processorArchitecture=msil";

    /// <summary>
    /// The appid embeds the identity; Section's ShortcutAppId is this appid up to the
    /// "/&lt;name&gt;.exe" part.
    /// </summary>
    private static string AppId(string application) => $"http://deploy.test/{application}.application#{Identity(application)}/{application}.exe, Version=4.8.1.0, Culture=neutral, PublicKeyToken=1234567890abcdef, processorArchitecture=msil, type=win32";

    private static UninstallSection Section(string application)
    {
        // The GUID suffix gives each section a unique name.
        var section = new UninstallSection($"{application}-{Guid.NewGuid()}")
        {
            DisplayName = application,
            ShortcutAppId = $"http://deploy.test/{application}.application#{Identity(application)}",
            ShortcutFolderName = "Teldalio",
            ShortcutSuiteName = "Suite",
            ShortcutFileName = "miriNex",
            SupportShortcutFileName = "miriNex Support",
        };
        // The section is stored so that the uninstaller can find it and remove it.
        section.Write();
        return section;
    }

    private static void Key(string path, params (string Name, string Value)[] values)
    {
        // Values are written as binary ASCII bytes.
        using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey($@"{SideBySide}\{path}");
        foreach (var (name, value) in values)
            key.SetValue(name, Encoding.ASCII.GetBytes(value), RegistryValueKind.Binary);
    }

    public class NullAnswers : DispatchProxy
    {
        /// <summary>
        /// Every interface call returns null, so each folder path of the proxied file system is
        /// null.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
    }

    private static bool Exists(string path)
    {
        using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey($@"{SideBySide}\{path}");
        // A missing key opens as null.
        return key != null;
    }
}
