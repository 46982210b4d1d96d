using System;
using System.Net;
using JetBrains.Annotations;
using miriNex.Setup.Extensions;

namespace miriNex.Setup.Web;

/// <summary>
/// <see cref="IProbeRequestFactory" /> implementation that creates and configures
/// the HTTP Web request <seealso cref="HttpProbeRequest" />.
/// </summary>
public sealed class HttpProbeRequestFactory : IProbeRequestFactory
{
    /// <inheritdoc />
    public IProbeRequest Create(string rootUrl, string relativeUri, int timeoutMilliseconds)
    {
        var request = (HttpWebRequest) WebRequest.Create(new Uri(rootUrl).Combine(relativeUri));

        // Timeout bounds GetResponse and ReadWriteTimeout bounds each stream read. Both use the
        // same budget as the abort timer.
        request.Timeout = timeoutMilliseconds;
        request.ReadWriteTimeout = timeoutMilliseconds;
        // Keeps caches on the way from answering the probe, which would skew the latency and
        // throughput figures.
        request.Headers[HttpRequestHeader.CacheControl] = "no-cache";

        return new HttpProbeRequest(request, rootUrl, timeoutMilliseconds);
    }
}
