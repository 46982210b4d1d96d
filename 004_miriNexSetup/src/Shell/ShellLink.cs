using System.Runtime.InteropServices;

namespace miriNex.Setup.Shell
{
    /// <summary>
    /// The shell's link object: new ShellLink() creates ShellLinkClass and gives its IShellLinkW.
    /// </summary>
    [ComImport]
    [Guid("000214F9-0000-0000-C000-000000000046")]
    [CoClass(typeof(ShellLinkClass))]
    public interface ShellLink : IShellLinkW
    {
    }

    [ComImport]
    [Guid("00021401-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ShellLinkClass
    {
    }
}
