/*
 * Tests registering the .algo file association through the real provider and shell methods. It
 * checks the default ProgId, the open-with entry, the open command and the icon, then removes
 * them. The ProgId is built as Algo, then the third option, then the second, joined by dots.
 */
using miriNex.Setup.Registry;
using miriNex.Setup.Shell;

namespace miriNex.Setup.Core.Tests;

public class S09FileAssociationTests
{
    [Fact]
    public void AlgoAssociationIsRegisteredWithItsProgIdAndRemoved()
    {
        var provider = new FileAssociationProvider();
        var fileAssociationService = new FileAssociationService(provider, new ShellMethods());

        new AlgoFileAssociationService(fileAssociationService).Register(new AlgoFileAssociationOptions("miriNex", "broker", "app", "/opt/miriNex/miriNex.exe", "/opt/miriNex/algo.ico"));

        var association = provider.ResolveFileAssociation(".algo");
        var progId = provider.ResolveProgId("Algo.app.broker");
        Assert.Equal("Algo.app.broker", association.DefaultProgId?.ProgId);
        Assert.True(association.ContainsOpenWith(progId));
        // The executable is quoted, and the opened file is passed as /InstallAlgo="%1".
        Assert.Equal("\"/opt/miriNex/miriNex.exe\" /InstallAlgo=\"%1\"", progId.OpenCommand);
        Assert.Equal("/opt/miriNex/algo.ico", progId.DefaultIcon);

        // TryRemove reports failure by returning false with an out exception, which becomes the
        // failure message.
        Assert.True(fileAssociationService.TryRemove("Algo.app.broker", ".algo", out var exception), exception?.ToString());

        Assert.False(provider.ResolveProgId("Algo.app.broker").Exists);
        Assert.False(provider.ResolveFileAssociation(".algo").ContainsOpenWith(progId));
        // Deletes whatever is left of the extension key after the ProgId and open-with entry are
        // gone.
        provider.ResolveFileAssociation(".algo").Remove();
    }
}
