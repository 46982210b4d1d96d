/*
 * Asynchronously picks which of the given installer root URLs to use, returning them as an array.
 */
using System.Threading.Tasks;

namespace miriNex.Setup.Web
{
    public interface IInstallerRootUrlSelector
    {
        Task<string[]> SelectAsync(string[] installerRootUrls);
    }
}
