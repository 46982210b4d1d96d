/*
 * Sends error reports through the report service to a local HttpListener and decodes each
 * multipart body to check its parts. The test class itself acts as the logger, log source,
 * recognizer, and product, machine and system info provider. The product, machine and log values a
 * report carries therefore come from the fixed members at the bottom, and warnings are collected
 * to see what the service logged. ServeAsync answers each request with the status held in _status,
 * which tests change between sends.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Core.obdaVia.Contracts;
using Core.obdaVia.Contracts.Internal;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace Core.obdaVia.Tests;

public class ReportTests : IDisposable, IObdaViaLogger, IObdaViaLogProvider, IObdaViaExceptionRecognizer, IObdaViaProductInfoProvider, IObdaViaMachineIdProvider,
    IObdaViaOperationSystemInfoProvider
{
    /// <summary>
    /// Sent as log.txt and expected back gzip-compressed under the compressed log key.
    /// </summary>
    private const string LogText = "first line\nsecond line\n";
    private readonly HttpListener _listener = new();
    /// <summary>
    /// One dictionary per received request, mapping each part's form name to its raw bytes.
    /// </summary>
    private readonly List<Dictionary<string, byte[]>> _received = [];
    private readonly List<Exception> _warnings = [];
    private readonly ObdaViaIntelligenceService _service;
    /// <summary>
    /// The status the listener replies with; setting it to 500 makes a send fail.
    /// </summary>
    private HttpStatusCode _status = HttpStatusCode.OK;

    public ReportTests()
    {
        // Port 0 picks a free port, which is read and released so HttpListener can take it under
        // the report prefix.
        var portListener = new TcpListener(IPAddress.Loopback, 0);
        portListener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)portListener.LocalEndpoint).Port}/report/";
        portListener.Stop();
        _listener.Prefixes.Add(url);
        _listener.Start();
        // The serving loop runs in the background for the life of the instance; Dispose closes the
        // listener.
        _ = ServeAsync();

        var creator = new ObdaViaReportParametersCreator(ObdaViaConstants.InstallerAppType, this, this, new ObdaViaMemoryStatusService(),
            new ObdaViaTimeZoneInfoProvider(), new ObdaViaZipArchiveService(this), this, new ObdaViaAutomateDiagnosticService());
        _service = new ObdaViaIntelligenceService(new ObdaViaOptions(this, new ObdaViaHttpPostRequestService(), creator, new ObdaViaSpamPreventionService(),
            this, this, new ObdaViaStubStateProvider(), TaskScheduler.Default, url));
    }

    [Fact]
    public async Task ReportArrivesWithItsKeysOnce()
    {
        string sentId = null;
        _service.ReportSent += id => sentId = id;

        await _service.SendAsync("Title", "Description", exception: new InvalidOperationException("broken"));
        // The second send repeats the title, yet only one report arrives, so a repeated title is
        // held back after a successful send.
        await _service.SendAsync("Title");

        var report = Assert.Single(_received);
        Assert.Equal("Title", Text(report, "01. Subject"));
        Assert.Equal("Description", Text(report, "02. Description"));
        Assert.Contains("broken", Text(report, "04. Exception"));
        Assert.Equal(sentId, Text(report, "14. ReportId"));
        Assert.Equal("miriNex Installer", Text(report, "20. app_type"));
        Assert.Equal("Error", Text(report, "21. report_type"));
        Assert.Equal("1.2.3", Text(report, "23. app_version_full"));
        // The log part is gzip data; decompressing it gives back LogText unchanged.
        using var log = new GZipStream(new MemoryStream(report["11. Compressed log"]), CompressionMode.Decompress);
        Assert.Equal(LogText, new StreamReader(log).ReadToEnd());
    }

    [Fact]
    public async Task FailingServerFaultsTheSendAndIsLoggedAndTheTitleMayBeSentAgain()
    {
        _status = HttpStatusCode.InternalServerError;
        var sent = 0;
        _service.ReportSent += _ => sent++;
        // Titles that start with the troubleshooting prefix are sent with report type
        // Troubleshooting.
        const string title = ObdaViaConstants.TroubleshootingTitlePrefix + " - help";

        // A 500 reply still reaches the server, yet SendAsync throws HttpRequestException, logs it
        // once as a warning and raises no ReportSent.
        await Assert.ThrowsAsync<HttpRequestException>(() => _service.SendAsync(title));

        Assert.Equal("Troubleshooting", Text(Assert.Single(_received), "21. report_type"));
        Assert.IsType<HttpRequestException>(Assert.Single(_warnings));
        Assert.Equal(0, sent);

        _status = HttpStatusCode.OK;
        // The failed title is not held back, so this send goes out; the next repeat is held back,
        // leaving two received reports and one ReportSent.
        await _service.SendAsync(title);
        await _service.SendAsync(title);
        Assert.Equal(2, _received.Count);
        Assert.Equal(1, sent);
    }

    private static string Text(Dictionary<string, byte[]> report, string key) => Encoding.UTF8.GetString(report[key]);

    private async Task ServeAsync()
    {
        while (true)
        {
            var context = await _listener.GetContextAsync();
            // The boundary comes from the Content-Type header with its quotes removed, because
            // MultipartReader needs the bare value.
            var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(context.Request.ContentType).Boundary).Value;
            var reader = new MultipartReader(boundary, context.Request.InputStream);
            var parts = new Dictionary<string, byte[]>();
            for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
            {
                using var content = new MemoryStream();
                await section.Body.CopyToAsync(content);
                // Keys are the form field names from Content-Disposition; a repeated name
                // overwrites the earlier part.
                parts[HeaderUtilities.RemoveQuotes(section.GetContentDispositionHeader().Name).Value] = content.ToArray();
            }

            _received.Add(parts);
            // The status is set after the body is read, so a failing response still records the
            // report.
            context.Response.StatusCode = (int)_status;
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();

    public void Trace(string message) { }
    /// <summary>
    /// Only the exception is kept, so tests can check its type and count.
    /// </summary>
    public void Warn(Exception exception, string message, bool includeStackTrace) => _warnings.Add(exception);
    public List<ObdaViaFileEntry> GetLogs() => [new ObdaViaFileEntry("log.txt", Encoding.UTF8.GetBytes(LogText))];
    public bool IsRecognized(Exception exception) => false;
    public bool IsReportOnlyException(Exception exception) => false;
    public string BrokerName => "Broker";
    public string ImmutableSimplifiedBrokerName => "Broker";
    public string ApplicationName => "miriNex";
    public string ThreeComponentVersion => "1.2.3";
    public string TwoComponentVersion => "1.2";
    public string RevisionNumber => "4";
    public bool ShowTestTools => false;
    public bool IsLocalBuild => true;
    public string Id => "machine";
    public string FriendlyName => "Test OS";
    public string VersionName => "1.0";
}
