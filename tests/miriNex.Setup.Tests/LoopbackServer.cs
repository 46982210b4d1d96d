using System.Net;
using System.Net.Sockets;
using System.Text;

namespace miriNex.Setup.Tests;

/// <summary>
/// An HTTP listener on a loopback port (a free one unless given) that answers each request with
/// what the test's handler returns; a handler may wait before it answers.
/// </summary>
internal sealed class LoopbackServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public LoopbackServer(Func<HttpListenerRequest, Task<(int Status, string Body)>> answer, int port = 0)
    {
        if (port == 0)
        {
            var portListener = new TcpListener(IPAddress.Loopback, 0);
            portListener.Start();
            port = ((IPEndPoint)portListener.LocalEndpoint).Port;
            portListener.Stop();
        }

        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                _ = Task.Run(async () =>
                {
                    var (status, body) = await answer(context.Request);
                    context.Response.StatusCode = status;
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                    context.Response.Close();
                });
            }
        });
    }

    public LoopbackServer(int status, string body, int port = 0) : this(_ => Task.FromResult((status, body)), port)
    {
    }

    public string Url { get; }

    public void Dispose() => _listener.Close();
}
