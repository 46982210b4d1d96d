/*
 * Members are numbered 0, 1, 2… in declaration order, not with the values of
 * System.Net.Sockets.ProtocolType: Udp is 8 here and 17 there. Convert through
 * ProtocolTypeExtensions, not by a cast.
 */
namespace Core.Framework.Extension.Sockets
{
    /// <summary>
    /// The protocols the library maps onto System.Net.Sockets.ProtocolType (ProtocolTypeExtensions).
    /// </summary>
    public enum ProtocolType
    {
        Unknown,
        IP,
        Icmp,
        Igmp,
        Ggp,
        IPv4,
        Tcp,
        Pup,
        Udp,
        Idp,
        IPv6,
        IPv6RoutingHeader,
        IPv6FragmentHeader,
        IPSecEncapsulatingSecurityPayload,
        IPSecAuthenticationHeader,
        IcmpV6,
        IPv6NoNextHeader,
        IPv6DestinationOptions,
        ND,
        Raw,
        Ipx,
        Spx,
        SpxII
    }
}
