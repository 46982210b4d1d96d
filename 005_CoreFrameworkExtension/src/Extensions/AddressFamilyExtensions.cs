/*
 * Two-way mapping between System.Net.Sockets.AddressFamily and the Sockets.AddressFamily enum.
 * Members are matched by name in switch expressions, so the conversion does not depend on the two
 * enums sharing numeric values. Every pair keeps its member name except the system NS member,
 * which pairs with Ipx on the other side. Each direction ends with a discard arm that throws
 * ArgumentOutOfRangeException, so a value with no listed member (for example an integer cast to
 * the enum) fails loudly instead of being mapped to a guess.
 */
using System;
using System.Net.Sockets;

namespace Core.Framework.Extension.Extensions
{
    public static class AddressFamilyExtensions
    {
        public static AddressFamily ToSystemType(
            this Sockets.AddressFamily addressFamily) =>
            addressFamily switch
            {
                Sockets.AddressFamily.Unknown => AddressFamily.Unknown,
                Sockets.AddressFamily.Unspecified => AddressFamily.Unspecified,
                Sockets.AddressFamily.Unix => AddressFamily.Unix,
                Sockets.AddressFamily.InterNetwork => AddressFamily.InterNetwork,
                Sockets.AddressFamily.ImpLink => AddressFamily.ImpLink,
                Sockets.AddressFamily.Pup => AddressFamily.Pup,
                Sockets.AddressFamily.Chaos => AddressFamily.Chaos,
                Sockets.AddressFamily.Ipx => AddressFamily.NS,
                Sockets.AddressFamily.Iso => AddressFamily.Iso,
                Sockets.AddressFamily.Ecma => AddressFamily.Ecma,
                Sockets.AddressFamily.DataKit => AddressFamily.DataKit,
                Sockets.AddressFamily.Ccitt => AddressFamily.Ccitt,
                Sockets.AddressFamily.Sna => AddressFamily.Sna,
                Sockets.AddressFamily.DecNet => AddressFamily.DecNet,
                Sockets.AddressFamily.DataLink => AddressFamily.DataLink,
                Sockets.AddressFamily.Lat => AddressFamily.Lat,
                Sockets.AddressFamily.HyperChannel => AddressFamily.HyperChannel,
                Sockets.AddressFamily.AppleTalk => AddressFamily.AppleTalk,
                Sockets.AddressFamily.NetBios => AddressFamily.NetBios,
                Sockets.AddressFamily.VoiceView => AddressFamily.VoiceView,
                Sockets.AddressFamily.FireFox => AddressFamily.FireFox,
                Sockets.AddressFamily.Banyan => AddressFamily.Banyan,
                Sockets.AddressFamily.Atm => AddressFamily.Atm,
                Sockets.AddressFamily.InterNetworkV6 => AddressFamily.InterNetworkV6,
                Sockets.AddressFamily.Cluster => AddressFamily.Cluster,
                Sockets.AddressFamily.Ieee12844 => AddressFamily.Ieee12844,
                Sockets.AddressFamily.Irda => AddressFamily.Irda,
                Sockets.AddressFamily.NetworkDesigners => AddressFamily.NetworkDesigners,
                Sockets.AddressFamily.Max => AddressFamily.Max,
                _ => throw new ArgumentOutOfRangeException(
                    nameof(addressFamily), addressFamily, null)
            };

        /// <summary>
        /// Inverse of ToSystemType. Several system members share numeric values with others (Ipx
        /// with NS, Osi with Iso). Such a value matches the arm of its twin: system Ipx returns Ipx
        /// through the NS arm, and Osi returns Iso. Any system value without an arm throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Sockets.AddressFamily ToDomain(
            this AddressFamily addressFamily) =>
            addressFamily switch
            {
                AddressFamily.Unknown => Sockets.AddressFamily.Unknown,
                AddressFamily.Unspecified => Sockets.AddressFamily.Unspecified,
                AddressFamily.Unix => Sockets.AddressFamily.Unix,
                AddressFamily.InterNetwork => Sockets.AddressFamily.InterNetwork,
                AddressFamily.ImpLink => Sockets.AddressFamily.ImpLink,
                AddressFamily.Pup => Sockets.AddressFamily.Pup,
                AddressFamily.Chaos => Sockets.AddressFamily.Chaos,
                AddressFamily.NS => Sockets.AddressFamily.Ipx,
                AddressFamily.Iso => Sockets.AddressFamily.Iso,
                AddressFamily.Ecma => Sockets.AddressFamily.Ecma,
                AddressFamily.DataKit => Sockets.AddressFamily.DataKit,
                AddressFamily.Ccitt => Sockets.AddressFamily.Ccitt,
                AddressFamily.Sna => Sockets.AddressFamily.Sna,
                AddressFamily.DecNet => Sockets.AddressFamily.DecNet,
                AddressFamily.DataLink => Sockets.AddressFamily.DataLink,
                AddressFamily.Lat => Sockets.AddressFamily.Lat,
                AddressFamily.HyperChannel => Sockets.AddressFamily.HyperChannel,
                AddressFamily.AppleTalk => Sockets.AddressFamily.AppleTalk,
                AddressFamily.NetBios => Sockets.AddressFamily.NetBios,
                AddressFamily.VoiceView => Sockets.AddressFamily.VoiceView,
                AddressFamily.FireFox => Sockets.AddressFamily.FireFox,
                AddressFamily.Banyan => Sockets.AddressFamily.Banyan,
                AddressFamily.Atm => Sockets.AddressFamily.Atm,
                AddressFamily.InterNetworkV6 => Sockets.AddressFamily.InterNetworkV6,
                AddressFamily.Cluster => Sockets.AddressFamily.Cluster,
                AddressFamily.Ieee12844 => Sockets.AddressFamily.Ieee12844,
                AddressFamily.Irda => Sockets.AddressFamily.Irda,
                AddressFamily.NetworkDesigners => Sockets.AddressFamily.NetworkDesigners,
                AddressFamily.Max => Sockets.AddressFamily.Max,
                _ => throw new ArgumentOutOfRangeException(
                    nameof(addressFamily), addressFamily, null)
            };
    }
}
