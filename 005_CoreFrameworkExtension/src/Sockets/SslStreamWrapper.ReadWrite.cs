/*
 * Reads and writes through the wrapped SSL stream. Each read rents a pooled buffer, which passes
 * to the caller inside a NetworkBuffer, or goes back to the pool when the read fails.
 */
using System.Buffers;

namespace Core.Framework.Extension.Sockets;

public partial class SslStreamWrapper
{
    private const int ReadBufferSize = 65535;

    /// <summary>
    /// Reads what the stream holds now, up to one pooled buffer; a closed connection throws IOException.
    /// </summary>
    public async Task<NetworkBuffer> ReadAsync(CancellationToken cancellationToken)
    {
        var buffer = MemoryPool<byte>.Shared.Rent(ReadBufferSize);
        try
        {
            var length = await _sslStream.ReadAsync(buffer.Memory, cancellationToken);
            // A zero-length read is the end of the stream, so it becomes an error rather than an
            // empty buffer.
            if (length == 0)
            {
                throw new IOException("SSL stream closed by the remote side");
            }

            return new NetworkBuffer(buffer, length);
        }
        catch (Exception)
        {
            buffer.Dispose();
            throw;
        }
    }

    public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
        _sslStream.WriteAsync(buffer, offset, count, cancellationToken);
}
