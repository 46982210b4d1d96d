/*
 * Supplies HttpClientHandler instances to code that builds HTTP clients.
 */
using System.Net.Http;

namespace Core.Framework.Extension.Connection
{
    public interface IHttpClientHandlerProvider
    {
        HttpClientHandler CreateHandler();
    }
}
