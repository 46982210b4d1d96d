/*
 * Tests the setup assembly's own argument parser and its zip tool wrapper. The test class also
 * acts as the external process factory. It records which executable the zip algorithm launches and
 * then hands the call to the real factory. Each test works inside a fresh temporary folder, which
 * Dispose deletes along with everything in it.
 */
extern alias setup;
using Core.Framework.Extension.Implementation.FileManagement;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Tests;

using SetupArgs = setup::miriNex.Setup.SetupArgs;
using ZipAlgorithm = setup::miriNex.Setup.Tools.ZipAlgorithm;
using ZipAlgorithmFactory = setup::miriNex.Setup.Tools.ZipAlgorithmFactory;

public class U09OwnCopiesTests : ISetupExternalProcessFactory, IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private string _toolPath;

    /// <summary>
    /// Keeps the executable path so the archive test can read the launched tool file and check that
    /// its folder is removed afterwards.
    /// </summary>
    public IExternalProcess Create(string executableFile)
    {
        _toolPath = executableFile;
        return new SetupExternalProcessFactory().Create(executableFile);
    }

    [Fact]
    public void SetupArgsReadEachSwitchAndValue()
    {
        // Switches with /, - and -- prefixes must all be recognised. "-broker" comes last with no
        // value after it, so the broker name is expected to stay null.
        var args = new SetupArgs(["/S", "--logs", "-arch86", "--log-output-path", "/tmp/setup.log", "/culture", "de-DE", "-broker"], SetupLoggerFactory.GetClassLogger("U09"));

        Assert.True(args.IsSilent && args.IsLoggingEnabled && args.Arch86);
        Assert.Equal(("/tmp/setup.log", "de-DE", null), (args.LogOutputPath, args.CultureName, args.ImmutableSimplifiedBrokerName));
    }

    [Fact]
    public void AnArchiveMadeByEncodeDecodesBackWithTheToolThisAssemblyCarries()
    {
        var input = Path.Combine(_folder, "app.dll");
        File.WriteAllText(input, "application");
        var archive = Path.Combine(_folder, "app" + ZipAlgorithm.DefaultFileExtension);
        var output = Path.Combine(_folder, "out");

        using (var zip = new ZipAlgorithmFactory(new SetupFileSystemService(), new PathService(), this).Create())
        {
            Assert.Equal(0, zip.Encode(archive, input));
            Assert.Equal(0, zip.Decode(archive, output));
            // The launched tool file is a script that hands off to 7zr.
            Assert.Contains("exec 7zr", File.ReadAllText(_toolPath));
        }

        Assert.Equal("application", File.ReadAllText(Path.Combine(output, "app.dll")));
        // Disposing the zip algorithm must delete the folder that held the tool.
        Assert.False(Directory.Exists(Path.GetDirectoryName(_toolPath)));
    }

    public void Dispose() => Directory.Delete(_folder, true);
}
