/*
 * Base class for choosing which SSL/TLS protocols are enabled. Subclasses return EnabledProtocols.
 * The protected constants hold the numeric values of the TLS 1.0–1.3 members of
 * SecurityProtocolType.
 */
using System.Security.Authentication;

namespace Core.Framework.Extension.Sockets
{
    public abstract class SslProtocolProviderBase : ISslProtocolProvider
    {
        protected const int SecurityProtocolTls10 = 192;
        protected const int SecurityProtocolTls11 = 768;
        protected const int SecurityProtocolTls12 = 3072;
        protected const int SecurityProtocolTls13 = 12288;

        public abstract SslProtocols EnabledProtocols { get; }
    }
}
