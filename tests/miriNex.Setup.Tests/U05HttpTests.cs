/*
 * Checks SetupHttpClient's string, status-code and stream calls against LoopbackServer answers,
 * including a failure code and a timeout. It also checks that HttpWebRequestWrapper returns the
 * response body. Each test starts its own server on a free loopback port, and the 30-second
 * Timeout bounds every call that should succeed.
 */
using System.Net;
using miriNex.Setup.Web;

namespace miriNex.Setup.Tests;

public class U05HttpTests
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
    private readonly SetupHttpClient _client = new();

    [Fact]
    public async Task TheClientGetsAStringAStatusCodeAndAStreamThatOwnsItsResponse()
    {
        using var server = new LoopbackServer(200, "root listing");

        Assert.Equal("root listing", await _client.GetStringAsync(server.Url + "list.txt", Timeout));
        Assert.Equal(HttpStatusCode.OK, await _client.GetStatusCodeAsync(server.Url, Timeout));
        using var stream = await _client.GetStreamAsync(server.Url + "list.txt", Timeout, CancellationToken.None);
        // The stream comes wrapped in ResponseOwningStream and still reads the full body.
        Assert.IsType<ResponseOwningStream>(stream);
        Assert.Equal("root listing", new StreamReader(stream).ReadToEnd());
    }

    [Fact]
    public async Task AFailureCodeIsReturnedAsAStatusAndFailsTheStringAndTheStream()
    {
        using var server = new LoopbackServer(404, "missing");

        // A 404 comes back as a status, but the string and stream calls throw
        // HttpRequestException.
        Assert.Equal(HttpStatusCode.NotFound, await _client.GetStatusCodeAsync(server.Url, Timeout));
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetStringAsync(server.Url, Timeout));
        await Assert.ThrowsAsync<HttpRequestException>(() => _client.GetStreamAsync(server.Url, Timeout, CancellationToken.None));
    }

    [Fact]
    public async Task ARequestThatGetsNoAnswerWithinItsTimeoutIsCancelled()
    {
        var answer = new TaskCompletionSource<(int, string)>();
        // The handler waits on answer, which is set only in the finally block, so each request
        // stays open past its 100 ms timeout.
        using var server = new LoopbackServer(_ => answer.Task);
        try
        {
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => _client.GetStringAsync(server.Url, TimeSpan.FromMilliseconds(100)));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => _client.GetStatusCodeAsync(server.Url, TimeSpan.FromMilliseconds(100)));
        }
        finally
        {
            // Completing answer lets the server finish the pending responses before it is
            // disposed.
            answer.SetResult((200, string.Empty));
        }
    }

    [Fact]
    public async Task TheWebRequestWrapperReturnsTheResponseStream()
    {
        using var server = new LoopbackServer(200, "runtime.zip");
        var request = new HttpWebRequestWrapper((HttpWebRequest)WebRequest.Create(server.Url + "runtime.zip"), CancellationToken.None);

        using var stream = await request.GetResponseStreamAsync();

        Assert.Equal("runtime.zip", new StreamReader(stream).ReadToEnd());
    }
}
