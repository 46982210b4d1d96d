/*
 * Creates a setup web client from a list of installer root URLs.
 */
namespace miriNex.Setup.Web
{
    public interface ISetupWebClientFactory
    {
        ISetupWebClient Create(string[] installerRootUrls);
    }
}
