using System.Net.Security;
using System.Threading;
using Core.Framework.Extension.Extensions;

namespace Core.Framework.Extension.Sockets;

public partial class SslStreamWrapper : ISslStream
{
    private readonly int          _authenticateTimeoutInSeconds;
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
        // The timeout is armed on the first call and never reset, so a second call shares the time
        // left.
        _cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(_authenticateTimeoutInSeconds));

        // The token only stops the task from starting; an AuthenticateAsClient call that is
        // already running is not interrupted.
        await AuthenticateAsClientAsync(_sslStream, host).HandleCancellationAsync();

        // A timeout is reported even when the handshake finished but the deadline passed
        // meanwhile.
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
        // The synchronous handshake runs on the thread pool, occupying one pool thread until it
        // ends; revocation checking is turned off.
        return Task.Factory.StartNew(() => sslStream.AuthenticateAsClient(host,
                                                                          [],
                                                                          _sslProtocolProvider.EnabledProtocols,
                                                                          checkCertificateRevocation: false), _cancellationTokenSource.Token, TaskCreationOptions.None, TaskScheduler.Default);
    }

    public void Dispose()
    {
        _sslStream.Dispose();
        _cancellationTokenSource.Dispose();
    }
}
