/*
 * Members are numbered 0, 1, 2… in declaration order, not with the values of
 * System.Net.Sockets.AddressFamily: InterNetwork is 3 here and 2 there. Convert through
 * AddressFamilyExtensions, not by a cast.
 */
namespace Core.Framework.Extension.Sockets
{
    /// <summary>
    /// The address families the library maps onto System.Net.Sockets.AddressFamily (AddressFamilyExtensions).
    /// </summary>
    public enum AddressFamily
    {
        Unknown,
        Unspecified,
        Unix,
        InterNetwork,
        ImpLink,
        Pup,
        Chaos,
        Ipx,
        Iso,
        Ecma,
        DataKit,
        Ccitt,
        Sna,
        DecNet,
        DataLink,
        Lat,
        HyperChannel,
        AppleTalk,
        NetBios,
        VoiceView,
        FireFox,
        Banyan,
        Atm,
        InterNetworkV6,
        Cluster,
        Ieee12844,
        Irda,
        NetworkDesigners,
        Max
    }
}
