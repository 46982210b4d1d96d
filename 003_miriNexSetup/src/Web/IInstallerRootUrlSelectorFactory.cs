/*
 * Creates a root URL selector from the URL of a proxy list.
 */
namespace miriNex.Setup.Web
{
    public interface IInstallerRootUrlSelectorFactory
    {
        IInstallerRootUrlSelector Create(string proxyListUrl);
    }
}
