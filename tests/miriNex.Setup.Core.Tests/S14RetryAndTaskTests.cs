/*
 * Checks ExecuteUntilSuccessTool's retry count and the task, Uri and Version extension helpers.
 * Each assertion traces one helper with a small input, so a change in the retry count, in how
 * exceptions pass through, or in URI escaping shows up as a mismatch.
 */
using miriNex.Setup.Extensions;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Core.Tests;

public class S14RetryAndTaskTests
{
    [Fact]
    public void ExecuteUntilSuccessRetriesUntilSuccessAndGivesUpAfterItsCount()
    {
        var attempts = 0;
        // The delegate throws on attempts 1 and 2 and returns on attempt 3, so Execute returns
        // "read" after exactly three calls.
        Assert.Equal("read", ExecuteUntilSuccessTool.Execute(path => ++attempts < 3 ? throw new IOException(path) : "read", "file"));
        Assert.Equal(3, attempts);

        attempts = 0;
        // A delegate that always throws is called 20 times, and then its IOException reaches the
        // caller.
        Assert.Throws<IOException>(() => ExecuteUntilSuccessTool.Execute(path => { attempts++; throw new IOException(path); }, "file"));
        Assert.Equal(20, attempts);
    }

    [Fact]
    public async Task TaskHelpersPassResultsFailuresAndCancellationOn()
    {
        var failure = new IOException("lost");
        var failed = failure.FromException<int>();
        var ran = new List<int>();

        Assert.Equal(5, await 5.FromResult());
        // FromFailure on a faulted task must rethrow the very same exception object, which
        // Assert.Same checks.
        Assert.Same(failure, await Assert.ThrowsAsync<IOException>(() => failed.FromFailure<string>()));
        await Assert.ThrowsAsync<TaskCanceledException>(() => Task.FromCanceled(new CancellationToken(true)).FromFailure<string>());
        await 1.FromResult().Then(_ => ran.Add(1));
        // Then on a faulted task must fault without running its action, so ran ends as [1].
        await Assert.ThrowsAnyAsync<Exception>(() => failed.Then(_ => ran.Add(2)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => Extensions.TaskExtensions.CompletedTask.Then(_ => throw new InvalidOperationException()));
        Assert.Equal([1], ran);
        // WhenAll gathers the faults of the two failed tasks into one AggregateException; the
        // completed task adds none.
        Assert.Equal(2, (await Assert.ThrowsAsync<AggregateException>(() => Extensions.TaskExtensions.WhenAll(failed, Extensions.TaskExtensions.CompletedTask, new IOException().FromException<int>()))).InnerExceptions.Count);
        // WaitAsync bounds the wait at 30 seconds, so a delay that never completes fails the test
        // instead of hanging it.
        await Extensions.TaskExtensions.DelayTask(10).WaitAsync(TimeSpan.FromSeconds(30));
    }

    [Fact]
    public void UriAndVersionHelpersFormat()
    {
        var root = new Uri("http://127.0.0.1:5080/root/");

        Assert.Equal("http://127.0.0.1:5080/root/app.7z", root.Combine("app.7z").AbsoluteUri);
        Assert.Equal("http://127.0.0.1:5080/root/app_1/app.7z", root.Append("/app_1/", "app.7z").AbsoluteUri);
        // The slash is escaped as %2F, so "a/b" stays one path segment.
        Assert.Equal("http://127.0.0.1:5080/root/a%2Fb", root.AppendEscaped("a/b").AbsoluteUri);
        Assert.Equal(("4.8.1.250", "4.8.1"), (new Version(4, 8, 1, 250).ProductFormat(), new Version(4, 8, 1, 250).ProductFormatForTitle()));
        // A three-part Version, whose Revision is -1, must make ProductFormat throw
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => new Version(4, 8, 1).ProductFormat());
    }
}
