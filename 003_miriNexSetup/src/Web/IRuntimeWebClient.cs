/*
 * Downloads for a manifest synchronously, reporting through the given progress object.
 */
using miriNex.Setup.Metadata;
using miriNex.Setup.Progress;

namespace miriNex.Setup.Web
{
    public interface IRuntimeWebClient
    {
        void Download(Manifest manifest, IActionProgress progress);
    }
}
