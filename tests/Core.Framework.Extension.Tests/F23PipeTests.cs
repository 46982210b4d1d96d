/*
 * Checks the pipe stream factories against real pipes. A named-pipe server from its factory
 * exchanges bytes with a plain client stream and refuses a second server on the same name. An
 * anonymous server and client built from their factories carry bytes from one end to the other.
 * Each named-pipe test builds a fresh name from a GUID, so tests never share a pipe.
 */
using System.IO.Pipes;
using Core.Framework.Extension.Threading.Pipes;

namespace Core.Framework.Extension.Tests;

public class F23PipeTests
{
    [Fact]
    public async Task NamedPipeServerFromTheFactoryTalksToAClient()
    {
        var pipeName = $"F23_{System.Guid.NewGuid():N}";
        await using var server = new NamedPipeServerStreamFactory().Create(pipeName, PipeDirection.InOut);
        await using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);

        // The wait starts before the client connects and is awaited only afterwards, so the server
        // is already listening when ConnectAsync runs; awaiting it first would stall, since no
        // client would yet be connecting.
        var connected = server.WaitForConnectionAsync();
        await client.ConnectAsync((int)F18DispatcherWaits.Timeout.TotalMilliseconds);
        await connected.WithinTimeout();
        await client.WriteAsync(new byte[] { 1, 2, 3 });
        var request = new byte[3];
        await server.ReadExactlyAsync(request);
        // The server echoes the request reversed, so a response of 3, 2, 1 proves the bytes
        // crossed both directions.
        await server.WriteAsync(request.Reverse().ToArray());
        var response = new byte[3];
        await client.ReadExactlyAsync(response);

        Assert.Equal([1, 2, 3], request);
        Assert.Equal([3, 2, 1], response);
        // IsAsync shows the factory opened the server for asynchronous use.
        Assert.True(server.IsAsync);
    }

    [Fact]
    public async Task NamedPipeServerFromTheFactoryIsAloneOnItsName()
    {
        var pipeName = $"F23_{System.Guid.NewGuid():N}";
        var factory = new NamedPipeServerStreamFactory();
        await using var server = factory.Create(pipeName, PipeDirection.InOut);

        // A second Create on the same name while the first server is open throws, so the factory
        // allows only one server instance per name.
        Assert.Throws<IOException>(() => factory.Create(pipeName, PipeDirection.InOut));
    }

    [Fact]
    public async Task AnonymousPipePairFromTheFactoriesCarriesBytes()
    {
        await using var server = new AnonymousPipeServerStreamFactory().Create(PipeDirection.Out);
        // The client opens the pipe from the handle string the server gives out, which is the only
        // link between the two ends.
        await using var client = new AnonymousPipeClientStreamFactory().Create(server.GetClientHandleAsString(), PipeDirection.In);

        await server.WriteAsync(new byte[] { 4, 5, 6 });
        var received = new byte[3];
        await client.ReadExactlyAsync(received);

        Assert.Equal([4, 5, 6], received);
    }
}
