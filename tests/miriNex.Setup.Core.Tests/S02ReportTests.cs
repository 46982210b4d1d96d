/*
 * Tests that error log entries and troubleshooting requests are posted as multipart reports to the
 * URL set in the manifest. Each report carries a gzip-compressed copy of the memory log. A
 * loopback HTTP server parses every request into a map from part name to bytes and adds it to a
 * blocking queue. NextReport takes reports from that queue until one matches a predicate, dropping
 * the ones that don't. No arrival order is assumed: each expected report is found by the content
 * of one of its parts.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Text;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Diagnostic.Targets;
using miriNex.Setup.Metadata;
using miriNex.Setup.Tools;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace miriNex.Setup.Core.Tests;

[Collection("ProcessWide")]
public class S02ReportTests
{
    /// <summary>
    /// Filled on the server's handler side and drained by the test, which waits on it with a
    /// timeout.
    /// </summary>
    private readonly BlockingCollection<Dictionary<string, byte[]>> _reports = new();

    [Fact]
    public async Task TroubleshootingAndErrorEntriesArriveWithTheMemoryLog()
    {
        using var server = new LoopbackServer(async context => _reports.Add(await ReadPartsAsync(context.Request)));
        var manifest = Manifest.GetFromExecutingAssembly();
        // Points report delivery at the loopback server.
        manifest.ObdaViaUrl = server.Url;
        var testTools = new TestToolsProvider(new EnvironmentVariablesProvider(new EnvironmentVariablesWrapper()));
        var memoryTarget = new SetupLoggerMemoryTarget();
        var service = SetupIntelligenceServiceFactory.Create(manifest, memoryTarget, testTools);
        try
        {
            // Configure returns the report engine that is used for troubleshooting below.
            var reportEngine = SetupLoggerFactory.Configure(manifest, new SetupArgs([], SetupLoggerFactory.GetClassLogger("Args")), service, memoryTarget, testTools);

            // The error is logged without any call to the report engine, yet a report is expected
            // to arrive from it.
            SetupLoggerFactory.GetClassLogger("S2").Error(new InvalidOperationException("broken setup"));
            var error = NextReport(report => Text(report, "04. Exception").Contains("broken setup"));
            await reportEngine.TroubleshootAsync("[Troubleshooting information] - No sound", CancellationToken.None);
            var troubleshooting = NextReport(report => Text(report, "01. Subject") == "[Troubleshooting information] - No sound");

            // The log inside the error report already contains the rendered error line of logger
            // S2.
            Assert.Contains("|Error|", Log(error));
            Assert.Contains("|S2|", Log(error));
            Assert.Equal("Troubleshooting", Text(troubleshooting, "21. report_type"));
            Assert.Equal("4.8.1", Text(troubleshooting, "23. app_version_full"));
            // The troubleshooting report is sent after the error, so its log still contains the
            // error's text.
            Assert.Contains("broken setup", Log(troubleshooting));
        }
        finally
        {
            SetupLoggerFactory.Close();
        }
    }

    /// <summary>
    /// Each take waits up to 30 seconds. A report that doesn't match is dropped, and a take that
    /// times out ends in TimeoutException.
    /// </summary>
    private Dictionary<string, byte[]> NextReport(Func<Dictionary<string, byte[]>, bool> match)
    {
        while (_reports.TryTake(out var report, TimeSpan.FromSeconds(30)))
        {
            if (match(report))
                return report;
        }

        throw new TimeoutException();
    }

    /// <summary>
    /// A missing part reads as an empty string, so a predicate that tests an absent key gives false
    /// instead of throwing.
    /// </summary>
    private static string Text(Dictionary<string, byte[]> report, string key) => report.TryGetValue(key, out var value) ? Encoding.UTF8.GetString(value) : string.Empty;

    /// <summary>
    /// Decompresses the gzip part "11. Compressed log"; a report without it throws
    /// KeyNotFoundException.
    /// </summary>
    private static string Log(Dictionary<string, byte[]> report)
    {
        using var log = new GZipStream(new MemoryStream(report["11. Compressed log"]), CompressionMode.Decompress);
        return new StreamReader(log).ReadToEnd();
    }

    /// <summary>
    /// Takes the boundary from Content-Type with its quotes removed, then copies the body of each
    /// section under its unquoted form-data name. When a name repeats, the last section wins.
    /// </summary>
    private static async Task<Dictionary<string, byte[]>> ReadPartsAsync(System.Net.HttpListenerRequest request)
    {
        var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
        var reader = new MultipartReader(boundary, request.InputStream);
        var parts = new Dictionary<string, byte[]>();
        for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
        {
            using var content = new MemoryStream();
            await section.Body.CopyToAsync(content);
            parts[HeaderUtilities.RemoveQuotes(section.GetContentDispositionHeader().Name).Value] = content.ToArray();
        }

        return parts;
    }
}
