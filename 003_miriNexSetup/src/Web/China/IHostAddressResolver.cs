/*
 * Resolves a host name asynchronously to an array of addresses.
 */
using System.Threading.Tasks;

namespace miriNex.Setup.Web.China
{
    public interface IHostAddressResolver
    {
        Task<string[]> ResolveAsync(string hostName);
    }
}
