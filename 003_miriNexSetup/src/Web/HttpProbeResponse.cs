using System.Net;
using System.IO;
using JetBrains.Annotations;

namespace miriNex.Setup.Web;

/// <summary>
/// <see cref="IProbeResponse" /> implementation that wraps the HTTP Web response.
/// </summary>
public sealed class HttpProbeResponse : IProbeResponse
{
    private readonly HttpWebResponse _response;

    public HttpProbeResponse([NotNull] HttpWebResponse response)
    {
        _response = response;
    }

    /// <inheritdoc />
    public bool IsSuccessful => _response.StatusCode == HttpStatusCode.OK;

    /// <inheritdoc />
    public Stream GetResponseStream()
    {
        return _response.GetResponseStream();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Close releases both the response stream and the connection.
        _response.Close();
    }
}
