/*
 * Records the bytes moved and the time one transfer took. Throughput divides by at least 1 ms, so
 * 500 bytes in 0 ms gives 500 bytes/ms.
 */
using System;

namespace miriNex.Setup.Web;

public readonly struct RootUrlTransfer
{
    public RootUrlTransfer(long bytes, long elapsedMilliseconds)
    {
        Bytes = bytes;
        ElapsedMilliseconds = elapsedMilliseconds;
    }

    public long Bytes { get; }

    public long ElapsedMilliseconds { get; }

    public double ThroughputBytesPerMillisecond => Bytes / (double) Math.Max(ElapsedMilliseconds, 1);
}
