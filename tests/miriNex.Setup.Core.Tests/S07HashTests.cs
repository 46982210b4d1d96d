/*
 * Tests hash checks on downloaded files. HashFileCreator writes a .sha1 file beside a file, and a
 * loopback server serves files from a temporary folder by name. HashingService compares a local
 * file or stream with the hash it fetches from that server.
 */
using System.Net;
using miriNex.Setup.FileSystem;
using miriNex.Setup.Tools;

namespace miriNex.Setup.Core.Tests;

public class S07HashTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly LoopbackServer _server;

    public S07HashTests()
    {
        // Serves the files of the temporary folder under /app_1.0.0.0/.
        _server = new LoopbackServer(async context =>
        {
            // Only the last path segment is used, so any folder prefix in the URL maps to the
            // temporary folder.
            var file = Path.Combine(_folder, Path.GetFileName(context.Request.Url!.AbsolutePath));
            if (!File.Exists(file))
            {
                // A missing file gets 404; the client side of that is the WebException expected
                // below.
                context.Response.StatusCode = 404;
                return;
            }

            await context.Response.OutputStream.WriteAsync(await File.ReadAllBytesAsync(file));
        });
    }

    [Fact]
    public void AFileMatchingTheServedHashIsAcceptedAndAnotherIsRejected()
    {
        var packed = Path.Combine(_folder, "app.7z");
        File.WriteAllText(packed, "packed application");
        HashFileCreator.Create(packed);
        var changed = Path.Combine(_folder, "changed.7z");
        File.WriteAllText(changed, "another application");
        var service = new HashingService();

        service.VerifyHash(packed, _server.Url, "app_1.0.0.0/app.7z");
        using (var stream = File.OpenRead(packed))
            service.VerifyHash(stream, _server.Url, "app_1.0.0.0/app.7z");

        Assert.Equal(HashingService.ComputeFileHash(packed), File.ReadAllText(packed + ".sha1"));
        // The changed file is checked against the hash served for app.7z, so the check must fail
        // with a message containing "Hash mismatch".
        Assert.Contains("Hash mismatch", Assert.ThrowsAny<Exception>(() => service.VerifyHash(changed, _server.Url, "app_1.0.0.0/app.7z")).Message);
        // No hash file was created for changed.7z, so the request fails on the server side instead
        // of comparing.
        Assert.Throws<WebException>(() => service.VerifyHash(changed, _server.Url, "app_1.0.0.0/changed.7z"));
    }

    public void Dispose()
    {
        _server.Dispose();
        Directory.Delete(_folder, true);
    }
}
