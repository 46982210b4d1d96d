/*
 * The SSL/TLS protocol versions, as SslProtocols flags, to enable.
 */
using System.Security.Authentication;

namespace Core.Framework.Extension.Sockets
{
    public interface ISslProtocolProvider
    {
        SslProtocols EnabledProtocols { get; }
    }
}
