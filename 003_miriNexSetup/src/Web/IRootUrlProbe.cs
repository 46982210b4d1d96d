/*
 * Asynchronously probes one root URL with a relative URI within a timeout, returning a probe
 * result.
 */
using System;
using System.Threading.Tasks;

namespace miriNex.Setup.Web
{
    public interface IRootUrlProbe
    {
        Task<RootUrlProbeResult> ProbeAsync(string rootUrl, string relativeUri, TimeSpan timeout);
    }
}
