/*
 * Runs ChinaLocationDetector against two loopback servers: one serves the proxy list, and one on
 * port 9444 answers the connections probe. Detector builds the detector from one shared
 * SetupHttpClient, the list downloader, a host address resolver and the probe.
 */
using miriNex.Setup.Web;
using miriNex.Setup.Web.China;

namespace miriNex.Setup.Tests;

/// <summary>
/// The probe asks each force ip proxy at the fixed port 9444, so a loopback listener takes it.
/// </summary>
public class U06ChinaDetectionTests
{
    private const int ProbePort = 9444;

    [Fact]
    public async Task AForceIpProxyThatAnswersWithConnectionsMeansChina()
    {
        var probedPaths = new List<string>();
        // Paths are recorded under a lock because the server answers each request on its own task.
        using var proxy = new LoopbackServer(request =>
        {
            lock (probedPaths)
                probedPaths.Add(request.Url.AbsolutePath);
            return Task.FromResult((200, """{"ci":[1],"cs":[2]}"""));
        }, ProbePort);
        // Only the first entry has force_ip true, and its hostname localhost resolves to the
        // loopback probe listener.
        using var list = new LoopbackServer(200, """{"proxies":[{"force_ip":true,"hostname":"localhost"},{"force_ip":false,"hostname":"unlisted.invalid"}]}""");

        Assert.True(await Detector(list.Url + "proxies.json").IsInChinaAsync());
        Assert.Contains("/connections", probedPaths);
    }

    /// <summary>
    /// A 404 list must give null. A list that isn't JSON, or a proxy whose probe answer lacks "cs",
    /// must give false.
    /// </summary>
    [Theory]
    [InlineData(404, "", null)]
    [InlineData(200, "not json", false)]
    [InlineData(200, """{"proxies":[{"force_ip":"TRUE","hostname":"","ipaddr":"127.0.0.1"}]}""", false)]
    public async Task AListThatFailsOrAProxyWithoutBothConnectionsIsNotChina(int listStatus, string listText, bool? inChina)
    {
        // The probe answer has "ci" but no "cs".
        using var proxy = new LoopbackServer(200, """{"ci":[1]}""", ProbePort);
        using var list = new LoopbackServer(listStatus, listText);

        Assert.Equal(inChina, await Detector(list.Url).IsInChinaAsync());
    }

    private static ChinaLocationDetector Detector(string proxyListUrl)
    {
        var httpClient = new SetupHttpClient();
        return new ChinaLocationDetector(proxyListUrl, new HttpProxyListTextDownloader(httpClient), new SystemHostAddressResolver(), new HttpProxyConnectionsProbe(httpClient));
    }
}
