using System;
using System.Linq;
using System.Xml.Linq;

namespace miriNex.Setup.Web.China
{
    /// <summary>
    /// Parses the proxy list and collects the hosts of every proxy that is registered
    /// for forced ip use.
    /// </summary>
    public static class ForceIpProxyListParser
    {
        private const string ProxiesName = "proxies";
        private const string ProxyName = "item";
        private const string ForceIpName = "force_ip";
        private const string HostNameName = "hostname";
        private const string IpAddressName = "ipaddr";
        private const string TrueValue = "true";

        /// <summary>
        /// Parses the proxy list json and returns the hosts of the forced ip proxies.
        /// A host name is preferred over an ip address, proxies with neither are skipped.
        /// </summary>
        public static string[] ParseForceIpHosts(string proxyListJson)
        {
            // Missing or unreadable json, or json without the proxies element, gives an empty
            // array, which the detector reads as "not in China".
            var proxies = JsonContentReader.ReadOrNull(proxyListJson)?.Element(ProxiesName);

            if (proxies == null)
            {
                return new string[0];
            }

            // Order follows the list; duplicates are kept here and removed by the detector after
            // resolution.
            return proxies.Elements(ProxyName)
                .Where(IsForceIp)
                .Select(GetHost)
                .Where(host => !string.IsNullOrEmpty(host))
                .Select(host => host ?? "")
                .ToArray();
        }

        private static bool IsForceIp(XElement proxy)
        {
            // Only the text "true" in any case selects a proxy; a missing element or any other
            // value skips it.
            return string.Equals(proxy.Element(ForceIpName)?.Value, TrueValue, StringComparison.OrdinalIgnoreCase);
        }

        private static string GetHost(XElement proxy)
        {
            var hostName = proxy.Element(HostNameName)?.Value;

            // An empty host name falls back to the ip address, which may itself be missing and is
            // then filtered out.
            return string.IsNullOrEmpty(hostName) ? proxy.Element(IpAddressName)?.Value : hostName;
        }
    }
}
