using System.Runtime.InteropServices.ComTypes;

namespace miriNex.Setup.Shell
{
    /// <summary>
    /// Load and Save of a shell link belong to its IPersistFile.
    /// </summary>
    public static class ShellLinkExtensions
    {
        public static void Load(this IShellLinkW shellLink, string fileName, int mode)
        {
            ((IPersistFile)shellLink).Load(fileName, mode);
        }

        public static void Save(this IShellLinkW shellLink, string fileName, bool remember)
        {
            ((IPersistFile)shellLink).Save(fileName, remember);
        }
    }
}
