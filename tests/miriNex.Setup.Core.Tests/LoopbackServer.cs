/*
 * Test HTTP server on loopback: the constructor picks a free port, listens on it, and runs a
 * background loop that hands each request to the handler and then closes its response; Dispose
 * closes the listener.
 */
using System.Net;
using System.Net.Sockets;

namespace miriNex.Setup.Core.Tests;

/// <summary>
/// An HTTP listener on a free loopback port that hands each request to the test's handler.
/// </summary>
internal sealed class LoopbackServer : IDisposable
{
    private readonly HttpListener _listener = new();

    public LoopbackServer(Func<HttpListenerContext, Task> handle)
    {
        var portListener = new TcpListener(IPAddress.Loopback, 0);
        portListener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)portListener.LocalEndpoint).Port}/";
        // The probe releases port 0's pick so HttpListener can bind that same port next.
        portListener.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                // Requests are served one at a time, since the next is awaited only after the
                // handler finishes.
                var context = await _listener.GetContextAsync();
                await handle(context);
                context.Response.Close();
            }
        });
    }

    public string Url { get; }

    public void Dispose() => _listener.Close();
}
