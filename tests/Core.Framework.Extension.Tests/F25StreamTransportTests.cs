/*
 * Tests the transport stream wrappers over real loopback sockets: a plain network stream wrapper,
 * a TLS stream wrapper with a handshake timeout, and a WebSocket stream over TLS. The certificate
 * fixture builds a short-lived authority, adds it to the current user's root store for the class,
 * signs a localhost server certificate with it, and removes the authority on Dispose.
 * ServeOneTlsClient runs a one-shot TLS server on a free port, and AcceptWebSocket completes the
 * upgrade by hand. Each test drives the client side, then awaits the server task so that server
 * errors surface.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Core.Framework.Extension.Connection;
using Core.Framework.Extension.Sockets;

namespace Core.Framework.Extension.Tests;

/// <summary>
/// A throw-away certificate authority, trusted for the run through the current user's root store
/// (which .NET on Linux trusts), and a loopback server certificate it signed; its key is never kept.
/// </summary>
public sealed class F25CertificateFixture : IDisposable
{
    private readonly X509Certificate2 _authority;

    public F25CertificateFixture()
    {
        // The authority key is only needed for signing and is disposed at the end of the
        // constructor.
        using var authorityKey = RSA.Create(2048);
        var authorityRequest = new CertificateRequest("CN=F25 throw-away test authority", authorityKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Marks the certificate as an authority with path length 0, so it can sign the server
        // certificate but no further authorities.
        authorityRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        // Valid from one day before now to one day after, which comfortably covers the test run.
        using var authority = authorityRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        // Reloading from RawData gives a certificate without the private key; this copy is added
        // to the root store and later removed.
        _authority = X509CertificateLoader.LoadCertificate(authority.RawData);

        var serverKey = RSA.Create(2048);
        var serverRequest = new CertificateRequest("CN=localhost", serverKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("localhost");
        names.AddIpAddress(IPAddress.Loopback);
        serverRequest.CertificateExtensions.Add(names.Build());
        // Signed by the authority and valid from an hour ago to two hours ahead, with serial
        // number bytes 1, 2, 3, 4. The subject alternative names cover both localhost and
        // 127.0.0.1.
        using var server = serverRequest.Create(authority, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddHours(2), [1, 2, 3, 4]);
        // Create returns a certificate without a key; CopyWithPrivateKey attaches serverKey so
        // SslStream can authenticate as the server with it.
        ServerCertificate = server.CopyWithPrivateKey(serverKey);

        using var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        // Trusting the authority lets ordinary chain validation on the client accept the server
        // certificate.
        root.Add(_authority);
    }

    public X509Certificate2 ServerCertificate { get; }

    public void Dispose()
    {
        using var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        root.Remove(_authority);
    }
}

// The fixture changes the current user's root store, found through HOME.
[Collection("ProcessWide")]
public sealed class F25StreamTransportTests(F25CertificateFixture certificates) : IClassFixture<F25CertificateFixture>
{
    /// <summary>
    /// One 60-second budget per test instance; the socket calls that take it fail instead of
    /// hanging when a peer stalls.
    /// </summary>
    private readonly CancellationToken _timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60)).Token;

    private sealed class Tls12And13 : SslProtocolProviderBase
    {
        /// <summary>
        /// Enables TLS 1.2 and 1.3 by combining the base class's two protocol constants.
        /// </summary>
        public override SslProtocols EnabledProtocols => (SslProtocols)(SecurityProtocolTls12 | SecurityProtocolTls13);
    }

    /// <summary>
    /// The theory below shows that with ForceIP set, the socket goes to ConnectionHost while the
    /// certificate is checked against AuthenticationHost.
    /// </summary>
    private sealed record EndPoint(string AuthenticationHost, string ConnectionHost, int Port, bool ForceIP, ConnectionKind ConnectionKind) : IConnectionEndPoint;

    // Accepts one connection, authenticates as the TLS server and hands the stream to serve.
    private (int Port, Task Served) ServeOneTlsClient(Func<SslStream, Task> serve)
    {
        // Port 0 lets the system choose a free port, which is returned together with the serving
        // task.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The accept runs on the thread pool so the caller can connect while it waits.
        return (((IPEndPoint)listener.LocalEndpoint).Port, Task.Run(async () =>
        {
            try
            {
                using var client = await listener.AcceptTcpClientAsync(_timeout);
                using var tls = new SslStream(client.GetStream());
                await tls.AuthenticateAsServerAsync(certificates.ServerCertificate);
                await serve(tls);
            }
            finally
            {
                // Stopping in finally releases the port even when the handshake or serve throws,
                // and the task still faults so the test sees the error.
                listener.Stop();
            }
        }));
    }

    // Answers the client's upgrade request and opens the server side of the "quotes" WebSocket.
    private async Task<WebSocket> AcceptWebSocket(SslStream tls)
    {
        var request = new StringBuilder();
        // Reads one byte at a time up to the blank line that ends the HTTP headers, so no
        // WebSocket frame bytes are consumed. A closed stream throws EndOfStreamException instead
        // of looping forever on -1.
        while (!request.ToString().EndsWith("\r\n\r\n"))
        {
            var next = tls.ReadByte();
            request.Append(next >= 0 ? (char)next : throw new EndOfStreamException());
        }

        var key = Regex.Match(request.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
        // The accept value is the Base64 of SHA-1 over the client's key joined with the fixed
        // WebSocket GUID, as the handshake requires.
        var accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        // The reply confirms the upgrade and the quotes subprotocol that the client was created
        // with.
        await tls.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n" +
                                                     $"Sec-WebSocket-Accept: {accept}\r\nSec-WebSocket-Protocol: quotes\r\n\r\n"), _timeout);
        // The TLS stream itself becomes the transport of a server-side WebSocket.
        return WebSocket.CreateFromStream(tls, new WebSocketCreationOptions { IsServer = true, SubProtocol = "quotes" });
    }

    [Fact]
    public async Task NetworkStreamWrapperCarriesBytesOverLoopbackTcp()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, _timeout);
        using var server = await listener.AcceptTcpClientAsync(_timeout);
        // The listener stops once its single connection is accepted.
        listener.Stop();

        using var wrapper = new NetworkStreamWrapper(client.GetStream());
        // Authentication is awaited as for any wrapper; the test then checks that bytes written
        // through GetStream reach the server unchanged.
        await wrapper.AuthenticateAsClientAsync("localhost");
        await wrapper.GetStream().WriteAsync(new byte[] { 1, 2, 3 }, _timeout);
        var received = new byte[3];
        await server.GetStream().ReadExactlyAsync(received, _timeout);
        Assert.Equal(new byte[] { 1, 2, 3 }, received);
    }

    [Fact]
    public async Task SslStreamWrapperAuthenticatesThenWritesAndReadsUntilTheServerCloses()
    {
        var (port, served) = ServeOneTlsClient(async tls =>
        {
            var request = new byte[5];
            await tls.ReadExactlyAsync(request, _timeout);
            await tls.WriteAsync(Encoding.ASCII.GetBytes("re: " + Encoding.ASCII.GetString(request)), _timeout);
        });
        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, port, _timeout);
        // 30 is the handshake timeout in seconds, as the timeout test's message for 1 shows.
        using var wrapper = new SslStreamWrapper(new SslStream(client.GetStream()), 30, new Tls12And13());

        await wrapper.AuthenticateAsClientAsync("localhost");
        // Writes offset 1, count 5 of xhellox, so only hello is sent and the server's five-byte
        // read gets exactly that.
        await wrapper.WriteAsync(Encoding.ASCII.GetBytes("xhellox"), 1, 5, _timeout);
        // The reply buffer is disposable, so its use is confined to this block before the next
        // read.
        using (var reply = await wrapper.ReadAsync(_timeout))
        {
            Assert.Equal("re: hello", Encoding.ASCII.GetString(reply.Span));
        }

        // Once served completes, the server has replied and closed the connection, so the next
        // read reaches the end of the stream and throws IOException.
        await served;
        await Assert.ThrowsAsync<IOException>(() => wrapper.ReadAsync(_timeout));
    }

    [Fact]
    public async Task SslStreamWrapperTimesOutAHandshakeThatTheServerNeverAnswers()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, _timeout);
        // The server accepts the TCP connection but never starts TLS, so the client's handshake
        // gets no answer.
        using var server = await listener.AcceptTcpClientAsync(_timeout);
        listener.Stop();
        // Built with a 1-second handshake limit, so the failure below arrives after about a
        // second.
        using var wrapper = new SslStreamWrapper(new SslStream(client.GetStream()), 1, new Tls12And13());

        var error = await Record.ExceptionAsync(() => wrapper.AuthenticateAsClientAsync("localhost").WithinTimeout());

        Assert.Equal("AuthenticateAsClient failed. Timeout 1 sec has expired", error?.Message);
    }

    [Fact]
    public async Task WebSocketSslStreamSendsAMessageAndReadsTheReplyAsANetworkBuffer()
    {
        var (port, served) = ServeOneTlsClient(async tls =>
        {
            using var socket = await AcceptWebSocket(tls);
            var message = new byte[100];
            var received = await socket.ReceiveAsync(message, _timeout);
            // Echoes the received text, prefixed with re:, as a single final binary frame.
            await socket.SendAsync(Encoding.ASCII.GetBytes("re: " + Encoding.ASCII.GetString(message, 0, received.Count)), WebSocketMessageType.Binary, true, _timeout);
            // Closing the output sends a close frame carrying NormalClosure and done, which the
            // client's next read turns into the IOException checked below.
            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "done", _timeout);
        });
        var stream = new WebSocketSslStream(new EndPoint("localhost", "127.0.0.1", port, false, default), "quotes", 30);

        await stream.AuthenticateAsClientAsync("localhost");
        await stream.WriteAsync(Encoding.ASCII.GetBytes("hello"), 0, 5, _timeout);
        using (var reply = await stream.ReadAsync(_timeout))
        {
            Assert.Equal("re: hello", Encoding.ASCII.GetString(reply.Span));
        }

        var closed = await Assert.ThrowsAsync<IOException>(() => stream.ReadAsync(_timeout));
        Assert.Contains("NormalClosure - done", closed.Message);
        await served;

        // Once disposed, a read gives an empty default buffer.
        stream.Dispose();
        // Reading after Dispose returns a default buffer instead of throwing.
        var afterDispose = await stream.ReadAsync(_timeout);
        Assert.Equal(0, afterDispose.Span.Length);
    }

    [Theory]
    [InlineData("localhost", true)]
    [InlineData("other.invalid", false)]
    public async Task WebSocketSslStreamWithAForcedIpChecksTheCertificateAgainstTheAuthenticationHost(string authenticationHost, bool accepted)
    {
        // The server only completes the upgrade and disposes the socket, so its task succeeds only
        // if TLS succeeded.
        var (port, served) = ServeOneTlsClient(async tls => (await AcceptWebSocket(tls)).Dispose());
        using var stream = new WebSocketSslStream(new EndPoint(authenticationHost, "127.0.0.1", port, true, default), "quotes", 30);

        var error = await Record.ExceptionAsync(() => stream.AuthenticateAsClientAsync(authenticationHost));

        // A refused certificate shows as the TLS failure inside the connect and request errors.
        Assert.Equal(accepted ? null : typeof(AuthenticationException), error?.InnerException?.InnerException?.GetType());
        // When the client refuses the certificate the server's handshake fails too, so served
        // faults exactly in the refused case.
        Assert.Equal(accepted, await Record.ExceptionAsync(() => served) == null);
    }
}
