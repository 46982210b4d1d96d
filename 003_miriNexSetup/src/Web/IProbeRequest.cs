using System;
using System.IO;

namespace miriNex.Setup.Web;

/// <summary>
/// One timed request to a root URL; disposing it stops its abort timer.
/// </summary>
public interface IProbeRequest : IDisposable
{
    IProbeResponse GetResponse();
}

public interface IProbeResponse : IDisposable
{
    bool IsSuccessful { get; }

    Stream GetResponseStream();
}

public interface IProbeRequestFactory
{
    IProbeRequest Create(string rootUrl, string relativeUri, int timeoutMilliseconds);
}

public interface IElapsedTimeSource
{
    long ElapsedMilliseconds { get; }
}
