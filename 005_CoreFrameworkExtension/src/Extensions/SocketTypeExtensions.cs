/*
 * Maps Sockets.SocketType onto the System.Net.Sockets.SocketType member with the same name, case
 * by case.
 */
using System;
using System.Net.Sockets;

namespace Core.Framework.Extension.Extensions
{
	public static class SocketTypeExtensions
	{
		public static SocketType ToSystemType(this Sockets.SocketType socketType)
		{
			switch (socketType)
			{
				case Sockets.SocketType.Unknown:
					return SocketType.Unknown;
				case Sockets.SocketType.Stream:
					return SocketType.Stream;
				case Sockets.SocketType.Dgram:
					return SocketType.Dgram;
				case Sockets.SocketType.Raw:
					return SocketType.Raw;
				case Sockets.SocketType.Rdm:
					return SocketType.Rdm;
				case Sockets.SocketType.Seqpacket:
					return SocketType.Seqpacket;
				default:
					// Values with no case, such as undefined integers cast to the enum, throw
					// ArgumentOutOfRangeException with the value.
					throw new ArgumentOutOfRangeException(nameof(socketType), socketType, null);
			}
		}
	}
}
