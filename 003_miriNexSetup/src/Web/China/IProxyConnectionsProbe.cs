/*
 * Checks asynchronously, within a timeout, whether a host answered with connections.
 */
using System;
using System.Threading.Tasks;

namespace miriNex.Setup.Web.China
{
    public interface IProxyConnectionsProbe
    {
        Task<bool> HasRespondedWithConnectionsAsync(string host, TimeSpan timeout);
    }
}
