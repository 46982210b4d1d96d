/*
 * Carries a byte stream over a secure WebSocket client connection behind the ISslStream interface.
 * AuthenticateAsClientAsync opens the connection within a timeout. After that, each ReadAsync
 * returns one whole received message and each WriteAsync sends one binary message. Separate
 * semaphores let one read and one write run together but serialize reads with reads and writes
 * with writes. Dispose sets a flag so later calls return at once, tries a normal close, then frees
 * the socket, streams, token sources and locks.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Core.Framework.Extension.Application.Instrumentation.Log;
using Core.Framework.Extension.Connection;
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Sockets;

public sealed class WebSocketSslStream : ISslStream
{
	/// <summary>
	/// Size of each receive call. A longer message arrives in several chunks, which the loop in
	/// ReadAsync joins.
	/// </summary>
	public const int BufferCapacity = 65535;
	private readonly int _authenticateTimeoutInSeconds;

	private readonly InterlockedBoolean _isDisposed = new(false);
	private readonly byte[] _readBuffer = new byte[BufferCapacity];
	/// <summary>
	/// Collects the chunks of the message being received and is emptied after each message so the
	/// next one starts at zero.
	/// </summary>
	private readonly MemoryStream _readMemoryStream = new();
	private readonly CancellationTokenSource _cancellationTokenSource;
	/// <summary>
	/// Passed only to ReceiveAsync and cancelled only in Dispose, so a caller's token never aborts
	/// a receive already waiting on the socket.
	/// </summary>
	private readonly CancellationTokenSource _receiveAsyncCancellationTokenSource;
	private readonly SemaphoreSlim _receiveLock = new(1, 1);
	private readonly SemaphoreSlim _sendLock = new(1, 1);
	private readonly ClientWebSocket _socket;
	private readonly Uri _uri;

	public WebSocketSslStream(IConnectionEndPoint connectionEndPoint, string protocol, int authenticateTimeoutInSeconds,
		IWebProxy webProxy = null)
	{
		_socket = new ClientWebSocket();
		_socket.Options.AddSubProtocol(protocol);
		_socket.Options.Proxy = webProxy;
		_authenticateTimeoutInSeconds = authenticateTimeoutInSeconds;
		if (connectionEndPoint.ForceIP)
		{
			// The socket connects to the forced IP, while the Host header gives TLS the host name
			// that the server's certificate is checked against.
			_socket.Options.SetRequestHeader("Host", connectionEndPoint.AuthenticationHost + ":" + connectionEndPoint.Port);
		}

		_uri = new Uri("wss://" + connectionEndPoint.ConnectionHost + ":" + connectionEndPoint.Port + "/");
		_cancellationTokenSource = new CancellationTokenSource();
		_receiveAsyncCancellationTokenSource = new CancellationTokenSource();
	}

	private bool IsDisposed => _isDisposed.Value;

	public Task AuthenticateAsClientAsync(string host)
	{
		try
		{
			// With a value of 10, ConnectAsync is cancelled if it is still running after ten
			// seconds.
			_cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(_authenticateTimeoutInSeconds));
			return _socket.ConnectAsync(_uri, _cancellationTokenSource.Token);
		}
		catch (Exception e)
		{
			Logger.Error(e);
			throw;
		}
	}

	public Stream GetStream()
	{
		throw new NotSupportedException();
	}

	public async Task<NetworkBuffer> ReadAsync(CancellationToken cancellationToken)
	{
		// After Dispose, reads return a default NetworkBuffer instead of throwing.
		if (IsDisposed) return default;
		await _receiveLock.WaitAsync(cancellationToken);
		try
		{
			var buffer = new ArraySegment<byte>(_readBuffer, 0, BufferCapacity);
			WebSocketReceiveResult result;
			do
			{
				// ReSharper disable once MethodSupportsCancellation
				result = await _socket.ReceiveAsync(buffer, _receiveAsyncCancellationTokenSource.Token);
				var received = new ArraySegment<byte>(_readBuffer, 0, result.Count);
				await _readMemoryStream.WriteAsync(received, cancellationToken);
			} while (!result.EndOfMessage);

			// A Close frame becomes an IOException carrying the peer's close status and
			// description.
			if (result.MessageType == WebSocketMessageType.Close)
			{
				throw new IOException(
					$"WebSocket {_uri} closed: {_socket.CloseStatus} - {_socket.CloseStatusDescription}");
			}

			// checked throws OverflowException for a message over int.MaxValue bytes instead of
			// wrapping to a negative size.
			var messageLength = checked((int)_readMemoryStream.Length);
			// Rent may give more memory than requested, so the exact length travels with the
			// buffer. On failure, the partial message is dropped and the rental is returned before
			// rethrowing.
			var resultBuffer = System.Buffers.MemoryPool<byte>.Shared.Rent(messageLength);

			try
			{
				_readMemoryStream.Position = 0;
				await _readMemoryStream.ReadAtLeastAsync(resultBuffer.Memory, messageLength, true, cancellationToken);
				_readMemoryStream.SetLength(0);
				return new NetworkBuffer(resultBuffer, messageLength);
			}
			catch (Exception)
			{
				_readMemoryStream.SetLength(0);
				resultBuffer.Dispose();
				throw;
			}
		}
		finally
		{
			try
			{
				// Release throws ObjectDisposedException if Dispose ran during the read. Ignoring
				// it lets the real result or exception surface.
				_receiveLock.Release();
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	public async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
	{
		if (IsDisposed) return;
		await _sendLock.WaitAsync(cancellationToken);
		try
		{
			var sendBuffer = new ArraySegment<byte>(buffer, offset, count);
			await _socket.SendAsync(sendBuffer, WebSocketMessageType.Binary, true, cancellationToken);
		}
		finally
		{
			try
			{
				_sendLock.Release();
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	public void Dispose()
	{
		_isDisposed.Set(true);
		try
		{
			// Limits the blocking close handshake to five seconds. Any failure is swallowed so the
			// cleanup in finally still runs.
			using var closeCts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
			if (_socket.State == WebSocketState.Open)
				_socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", closeCts.Token)
					.GetAwaiter().GetResult();
		}
		catch (Exception)
		{
		}
		finally
		{
			// Cancelling before disposal wakes a receive still waiting in ReadAsync.
			_cancellationTokenSource.Cancel();
			_receiveAsyncCancellationTokenSource.Cancel();
			_cancellationTokenSource.Dispose();
			_receiveAsyncCancellationTokenSource.Dispose();
			_socket.Dispose();
			_readMemoryStream.Dispose();
			_sendLock.Dispose();
			_receiveLock.Dispose();
		}
	}

	private static readonly ILogger Logger = LoggerFactory.GetClassLogger(nameof(WebSocketSslStream));
}
