/*
 * Downloads the product described by a manifest, reporting through the given action progress.
 */
using miriNex.Setup.Metadata;
using miriNex.Setup.Progress;

namespace miriNex.Setup.Web
{
    public interface IProductWebClient
    {
        void Download(Manifest manifest, IActionProgress progress);
    }
}
