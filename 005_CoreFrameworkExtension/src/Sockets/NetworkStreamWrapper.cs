using System.Net.Sockets;

namespace Core.Framework.Extension.Sockets;

/// <summary>
/// Wraps <see cref="NetworkStream"/> to implement <see cref="INetworkStream"/> without TLS support.
/// Plain text connections only.
/// </summary>
public class NetworkStreamWrapper : INetworkStream, IConnectionStream, IDisposable
{
  private readonly NetworkStream _networkStream;

  public NetworkStreamWrapper(NetworkStream networkStream)
  {
    _networkStream = networkStream;
  }

  public Task AuthenticateAsClientAsync(string host)
  {
    // No-op for non-TLS connections
    return Task.CompletedTask;
  }

  /// <summary>
  /// Returns the wrapped stream itself, which becomes unusable once this wrapper is disposed.
  /// </summary>
  public Stream GetStream()
  {
    return _networkStream;
  }

  /// <summary>
  /// The wrapper owns the stream, so disposing it closes the connection.
  /// </summary>
  public void Dispose()
  {
    _networkStream.Dispose();
  }
}
