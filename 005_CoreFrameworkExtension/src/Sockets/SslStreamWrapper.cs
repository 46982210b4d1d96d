/*
 * Runs a client TLS handshake on a wrapped SslStream with a time limit. The public
 * AuthenticateAsClientAsync arms the one CancellationTokenSource and passes its token into the
 * handshake. A token that has fired by the end becomes a TimeoutException. GetStream returns the
 * same SslStream for later reads and writes, and Dispose releases the stream and the token source.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Sockets;

public partial class SslStreamWrapper : ISslStream
{
    private readonly int          _authenticateTimeoutInSeconds;
    /// <summary>
    /// Created once per instance, so each call to AuthenticateAsClientAsync reschedules the same
    /// source; once it has fired it stays cancelled.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly ISslProtocolProvider   _sslProtocolProvider;
    private readonly SslStream    _sslStream;

    public SslStreamWrapper(SslStream sslStream, int authenticateTimeoutInSeconds, ISslProtocolProvider sslProtocolProvider)
    {
        _sslStream = sslStream;
        _authenticateTimeoutInSeconds = authenticateTimeoutInSeconds;
        _sslProtocolProvider = sslProtocolProvider;
        _cancellationTokenSource = new CancellationTokenSource();
    }

    public async Task AuthenticateAsClientAsync(string host)
    {
        _cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(_authenticateTimeoutInSeconds));

        // The token also aborts a handshake that is already running.
        await AuthenticateAsClientAsync(_sslStream, host).HandleCancellationAsync();

        // Checked after the await: with 10 seconds configured and a stalled server, the timer
        // fires and the caller gets a TimeoutException naming those 10 seconds.
        if (_cancellationTokenSource.IsCancellationRequested)
        {
            throw new TimeoutException($"AuthenticateAsClient failed. Timeout {_authenticateTimeoutInSeconds} sec has expired");
        }
    }

    public Stream GetStream()
    {
        return _sslStream;
    }

    private Task AuthenticateAsClientAsync(SslStream sslStream, string host)
    {
        // The handshake reads and writes with the token, so the timeout cancels it; revocation
        // checking is turned off.
        return sslStream.AuthenticateAsClientAsync(new SslClientAuthenticationOptions
                                                   {
                                                       TargetHost = host,
                                                       ClientCertificates = [],
                                                       EnabledSslProtocols = _sslProtocolProvider.EnabledProtocols,
                                                       CertificateRevocationCheckMode = X509RevocationMode.NoCheck
                                                   }, _cancellationTokenSource.Token);
    }

    /// <summary>
    /// The stream goes first; the source must outlive any handshake that still holds its token.
    /// </summary>
    public void Dispose()
    {
        _sslStream.Dispose();
        _cancellationTokenSource.Dispose();
    }
}
