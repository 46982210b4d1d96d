/*
 * Translates Sockets.ProtocolType into the ProtocolType imported from System.Net.Sockets, pairing
 * each listed member with the member of the same name. Matching by name rather than by casting
 * means the result does not depend on the two enums sharing numeric values.
 */
using System;
using System.Net.Sockets;

namespace Core.Framework.Extension.Extensions
{
	public static class ProtocolTypeExtensions
	{
		public static ProtocolType ToSystemType(this Sockets.ProtocolType protocolType)
		{
			// Each case returns the target member of the same name; a member added to the source
			// enum needs a new case here, or converting it throws.
			switch (protocolType)
			{
				// Unknown maps to Unknown rather than falling through to the exception.
				case Sockets.ProtocolType.Unknown:
					return ProtocolType.Unknown;
				case Sockets.ProtocolType.IP:
					return ProtocolType.IP;
				case Sockets.ProtocolType.Icmp:
					return ProtocolType.Icmp;
				case Sockets.ProtocolType.Igmp:
					return ProtocolType.Igmp;
				case Sockets.ProtocolType.Ggp:
					return ProtocolType.Ggp;
				case Sockets.ProtocolType.IPv4:
					return ProtocolType.IPv4;
				case Sockets.ProtocolType.Tcp:
					return ProtocolType.Tcp;
				case Sockets.ProtocolType.Pup:
					return ProtocolType.Pup;
				case Sockets.ProtocolType.Udp:
					return ProtocolType.Udp;
				case Sockets.ProtocolType.Idp:
					return ProtocolType.Idp;
				case Sockets.ProtocolType.IPv6:
					return ProtocolType.IPv6;
				case Sockets.ProtocolType.IPv6RoutingHeader:
					return ProtocolType.IPv6RoutingHeader;
				case Sockets.ProtocolType.IPv6FragmentHeader:
					return ProtocolType.IPv6FragmentHeader;
				case Sockets.ProtocolType.IPSecEncapsulatingSecurityPayload:
					return ProtocolType.IPSecEncapsulatingSecurityPayload;
				case Sockets.ProtocolType.IPSecAuthenticationHeader:
					return ProtocolType.IPSecAuthenticationHeader;
				case Sockets.ProtocolType.IcmpV6:
					return ProtocolType.IcmpV6;
				case Sockets.ProtocolType.IPv6NoNextHeader:
					return ProtocolType.IPv6NoNextHeader;
				case Sockets.ProtocolType.IPv6DestinationOptions:
					return ProtocolType.IPv6DestinationOptions;
				case Sockets.ProtocolType.ND:
					return ProtocolType.ND;
				case Sockets.ProtocolType.Raw:
					return ProtocolType.Raw;
				case Sockets.ProtocolType.Ipx:
					return ProtocolType.Ipx;
				case Sockets.ProtocolType.Spx:
					return ProtocolType.Spx;
				case Sockets.ProtocolType.SpxII:
					return ProtocolType.SpxII;
				default:
					// Any value without a case, including an undefined integer cast to the enum,
					// raises ArgumentOutOfRangeException carrying the offending value.
					throw new ArgumentOutOfRangeException(nameof(protocolType), protocolType, null);
			}
		}
	}
}
