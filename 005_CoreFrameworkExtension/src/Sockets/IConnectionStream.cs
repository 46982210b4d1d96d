namespace Core.Framework.Extension.Sockets
{
    /// <summary>
    /// A stream to a server that may need a TLS handshake before use; disposing it closes the connection.
    /// </summary>
    public interface IConnectionStream : IDisposable
    {
        Task AuthenticateAsClientAsync(string host);

        Stream GetStream();
    }

    /// <summary>
    /// The plain stream of a connected socket.
    /// </summary>
    public interface INetworkStream : IDisposable
    {
        Stream GetStream();
    }

    /// <summary>
    /// A TLS connection that reads whole messages into pooled buffers; the reader disposes each buffer.
    /// </summary>
    public interface ISslStream : IConnectionStream
    {
        Task<NetworkBuffer> ReadAsync(CancellationToken cancellationToken);

        Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
    }
}
