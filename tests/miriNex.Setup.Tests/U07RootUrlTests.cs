/*
 * Tests for choosing among several root URLs. A BestRootUrlService probes loopback servers and is
 * expected to prefer the fastest one that answers. It should fail over to the next root when a
 * caller's action throws, and stay within the roots kept by KeepOnlyRootUrls. Further tests check
 * RootUrlSelection ordering and failover, how RootUrlMeasurement scales probe latency by
 * throughput, and that a probe session with a single root does no probing.
 */
using System.Net;
using miriNex.Setup.Web;

namespace miriNex.Setup.Tests;

public class U07RootUrlTests
{
    private readonly IRootUrlProbe _probe = new HttpRootUrlProbe(new HttpProbeRequestFactory());

    [Fact]
    public async Task TheServiceUsesTheFastestRootKeepsToTheRestrictionAndGivesAFailingConsumerTheNextRoot()
    {
        // The server is disposed as soon as its URL is read, so this root points at an address
        // where nothing listens any more.
        string closedRoot;
        using (var closed = new LoopbackServer(200, string.Empty))
            closedRoot = closed.Url;
        // Answers only after a one-second delay, so the probe must rank the fast server above it.
        using var slow = new LoopbackServer(async _ => { await Task.Delay(1000); return (200, "probe"); });
        using var unavailable = new LoopbackServer(503, "busy");
        using var fast = new LoopbackServer(200, "probe");
        var service = new BestRootUrlService([closedRoot, slow.Url, unavailable.Url, fast.Url], _probe);

        await service.ProbeRootUrls("probe.txt");

        Assert.Equal(fast.Url, service.UseBestRootUrl(rootUrl => rootUrl));
        var tried = new List<string>();
        // The action throws a WebException for the fast root, so the service is expected to retry
        // with the next-best root, the slow one, and then stop once that call succeeds.
        await service.ExecuteWithBestRootUrl(rootUrl => { tried.Add(rootUrl); return rootUrl == fast.Url ? throw new WebException("failed") : Task.CompletedTask; });
        Assert.Equal([fast.Url, slow.Url], tried);

        tried.Clear();
        // Both roots that failed their probe are still accepted into the allowed set.
        service.KeepOnlyRootUrls([unavailable.Url, closedRoot]);
        Assert.Equal(2, service.RootUrlsCount);
        // Every attempt throws, so each allowed root should be tried once before a WebException
        // escapes.
        var failure = Assert.Throws<WebException>(() => service.UseBestRootUrl<string>(rootUrl => { tried.Add(rootUrl); throw new WebException(rootUrl); }));
        Assert.Equal(new HashSet<string> { closedRoot, unavailable.Url }, tried.ToHashSet());
        // The exception that escapes is expected to come from the last root tried.
        Assert.Equal((2, tried[1]), (tried.Count, failure.Message));
    }

    [Fact]
    public void OnlyAllowedRootsAreUsedAndABadCurrentRootFailsOverUntilAllAreRetried()
    {
        // The duplicate "a" appears only once, and the unprobed root is ordered after the probed
        // ones, fastest first.
        var selection = new RootUrlSelection(["a", "b", "c", "a"]);
        selection.ApplyProbeResult(new RootUrlProbeResult("c", true, 20));
        selection.ApplyProbeResult(new RootUrlProbeResult("b", true, 30));
        Assert.Equal(["c", "b", "a"], selection.GetPriorityOrderedRootUrls());

        selection.KeepOnly(["a", "b", "unknown"]);
        // A list that matches no known root leaves the previous allowed set unchanged.
        selection.KeepOnly(["unknown"]);
        Assert.Equal((2, "b"), (selection.AllowedCount, selection.CurrentRootUrl));
        selection.Mark("b", RootUrlState.Bad);
        Assert.Equal("a", selection.CurrentRootUrl);
        // Once every allowed root is bad, selection is expected to start over from the best root.
        selection.Mark("a", RootUrlState.Bad);
        Assert.Equal("b", selection.CurrentRootUrl);
    }

    [Fact]
    public void LatencyIsScaledByTheDropFromTheBestThroughputAtTheSameConcurrency()
    {
        var measurement = new RootUrlMeasurement(RootUrlState.Good, null, null, null, 1);
        // With no probe time recorded, the latency is reported as double.MaxValue.
        Assert.Equal(double.MaxValue, measurement.EffectiveLatencyMilliseconds);

        measurement = measurement.WithProbeElapsed(30)
            .WithTransferThroughput(new RootUrlTransfer(400, 0).ThroughputBytesPerMillisecond, 1)
            .WithTransferThroughput(new RootUrlTransfer(1000, 10).ThroughputBytesPerMillisecond, 1);
        // 120 is the 30 ms probe time multiplied by four.
        Assert.Equal(120, measurement.EffectiveLatencyMilliseconds);
        // At a concurrency not seen before, the new throughput is also the best one, so the probe
        // time stays unscaled.
        Assert.Equal(30, measurement.WithTransferThroughput(100, 2).EffectiveLatencyMilliseconds);
        // A zero probe time still gives 4, not 0.
        Assert.Equal(4, measurement.WithProbeElapsed(0).EffectiveLatencyMilliseconds);
    }

    [Fact]
    public void ASessionOfOneRootProbesNothing()
    {
        var results = 0;

        // The single root is never contacted, so the session finishes at once without calling the
        // result callback.
        var session = new RootUrlProbeSession(_probe, TaskScheduler.Default, _ => results++).Start(["http://unused.invalid/"], "probe.txt");

        Assert.True(session.IsCompletedSuccessfully);
        Assert.Equal(0, results);
    }
}
