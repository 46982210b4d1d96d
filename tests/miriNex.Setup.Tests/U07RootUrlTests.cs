using System.Net;
using miriNex.Setup.Web;

namespace miriNex.Setup.Tests;

public class U07RootUrlTests : IRootUrlProbe
{
    /// <summary>
    /// The installer's probe, handed in to the session: one timed request through
    /// HttpProbeRequestFactory, where a root that does not answer counts as unsuccessful.
    /// </summary>
    public Task<RootUrlProbeResult> ProbeAsync(string rootUrl, string relativeUri, TimeSpan timeout) => Task.Run(() =>
    {
        var clock = new StopwatchElapsedTimeSource();
        try
        {
            using var request = new HttpProbeRequestFactory().Create(rootUrl, relativeUri, (int)timeout.TotalMilliseconds);
            using var response = request.GetResponse();
            return new RootUrlProbeResult(rootUrl, response.IsSuccessful && new StreamReader(response.GetResponseStream()).ReadToEnd() == "probe", clock.ElapsedMilliseconds);
        }
        catch (WebException)
        {
            return new RootUrlProbeResult(rootUrl, false, clock.ElapsedMilliseconds);
        }
    });

    [Fact]
    public async Task ProbingMakesTheRootThatAnswersCurrentAndMovesTheSilentOneLast()
    {
        string silentRoot;
        using (var closed = new LoopbackServer(200, string.Empty))
            silentRoot = closed.Url;
        using var root = new LoopbackServer(200, "probe");
        var selection = new RootUrlSelection([silentRoot, root.Url]);

        await new RootUrlProbeSession(this, TaskScheduler.Default, selection.ApplyProbeResult).Start(selection.GetPriorityOrderedRootUrls(), "probe.txt");

        Assert.Equal([root.Url, silentRoot], selection.GetPriorityOrderedRootUrls());
        Assert.Equal(root.Url, selection.CurrentRootUrl);
    }

    [Fact]
    public void OnlyAllowedRootsAreUsedAndABadCurrentRootFailsOverUntilAllAreRetried()
    {
        var selection = new RootUrlSelection(["a", "b", "c", "a"]);
        selection.ApplyProbeResult(new RootUrlProbeResult("c", true, 20));
        selection.ApplyProbeResult(new RootUrlProbeResult("b", true, 30));
        Assert.Equal(["c", "b", "a"], selection.GetPriorityOrderedRootUrls());

        selection.KeepOnly(["a", "b", "unknown"]);
        selection.KeepOnly(["unknown"]);
        Assert.Equal((2, "b"), (selection.AllowedCount, selection.CurrentRootUrl));
        selection.Mark("b", RootUrlState.Bad);
        Assert.Equal("a", selection.CurrentRootUrl);
        selection.Mark("a", RootUrlState.Bad);
        Assert.Equal("b", selection.CurrentRootUrl);
    }

    [Fact]
    public void LatencyIsScaledByTheDropFromTheBestThroughputAtTheSameConcurrency()
    {
        var measurement = new RootUrlMeasurement(RootUrlState.Good, null, null, null, 1);
        Assert.Equal(double.MaxValue, measurement.EffectiveLatencyMilliseconds);

        measurement = measurement.WithProbeElapsed(30)
            .WithTransferThroughput(new RootUrlTransfer(400, 0).ThroughputBytesPerMillisecond, 1)
            .WithTransferThroughput(new RootUrlTransfer(1000, 10).ThroughputBytesPerMillisecond, 1);
        Assert.Equal(120, measurement.EffectiveLatencyMilliseconds);
        Assert.Equal(30, measurement.WithTransferThroughput(100, 2).EffectiveLatencyMilliseconds);
        Assert.Equal(4, measurement.WithProbeElapsed(0).EffectiveLatencyMilliseconds);
    }

    [Fact]
    public void ASessionOfOneRootProbesNothing()
    {
        var results = 0;

        var session = new RootUrlProbeSession(this, TaskScheduler.Default, _ => results++).Start(["http://unused.invalid/"], "probe.txt");

        Assert.True(session.IsCompletedSuccessfully);
        Assert.Equal(0, results);
    }
}
