namespace Core.Framework.Extension.Sockets
{
    /// <summary>
    /// The socket types the library maps onto System.Net.Sockets.SocketType (SocketTypeExtensions).
    /// </summary>
    public enum SocketType
    {
        Unknown,
        Stream,
        Dgram,
        Raw,
        Rdm,
        Seqpacket
    }
}
