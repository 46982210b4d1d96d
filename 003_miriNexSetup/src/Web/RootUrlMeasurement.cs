/*
 * Holds an immutable snapshot of one root URL's probe latency and transfer throughput. It combines
 * them into EffectiveLatencyMilliseconds, a single comparable number. The With methods return
 * copies that change one aspect and keep the rest.
 */
using System;

namespace miriNex.Setup.Web;

internal readonly struct RootUrlMeasurement
{
    /// <summary>
    /// Floors the probe time so that a 0 ms probe still scales with degradation instead of always
    /// giving 0.
    /// </summary>
    private const double MinimumComparableLatencyMilliseconds = 1;

    public RootUrlMeasurement(
        RootUrlState state,
        long? probeElapsedMilliseconds,
        double? lastTransferThroughputBytesPerMillisecond,
        double? bestTransferThroughputBytesPerMillisecond,
        int transferSampleConcurrency)
    {
        State = state;
        ProbeElapsedMilliseconds = probeElapsedMilliseconds;
        LastTransferThroughputBytesPerMillisecond = lastTransferThroughputBytesPerMillisecond;
        BestTransferThroughputBytesPerMillisecond = bestTransferThroughputBytesPerMillisecond;
        TransferSampleConcurrency = transferSampleConcurrency;
    }

    public RootUrlState State { get; }

    public long? ProbeElapsedMilliseconds { get; }

    public double? LastTransferThroughputBytesPerMillisecond { get; }

    public double? BestTransferThroughputBytesPerMillisecond { get; }

    public int TransferSampleConcurrency { get; }

    /// <summary>
    /// Shows how far the latest throughput has fallen from the best one; best 200 and last 50
    /// bytes/ms give 4. A missing or non-positive last value, or a missing best value, gives 1.
    /// </summary>
    public double BandwidthDegradationFactor => LastTransferThroughputBytesPerMillisecond is > 0
            && BestTransferThroughputBytesPerMillisecond is { } best
            && LastTransferThroughputBytesPerMillisecond is { } last
        ? best / last
        : 1;

    /// <summary>
    /// Probe 20 ms with factor 4 gives 80, and probe 0 ms with factor 4 gives 1 × 4 = 4. An
    /// unprobed URL yields double.MaxValue, which compares above any measured value.
    /// </summary>
    public double EffectiveLatencyMilliseconds => ProbeElapsedMilliseconds is { } latency
        ? Math.Max(latency, MinimumComparableLatencyMilliseconds) *
          BandwidthDegradationFactor
        : double.MaxValue;

    public RootUrlMeasurement WithState(RootUrlState state)
    {
        return new RootUrlMeasurement(
                state, ProbeElapsedMilliseconds,
                LastTransferThroughputBytesPerMillisecond,
                BestTransferThroughputBytesPerMillisecond,
                TransferSampleConcurrency);
    }

    public RootUrlMeasurement WithProbeElapsed(long probeElapsedMilliseconds)
    {
        return new RootUrlMeasurement(
                State, probeElapsedMilliseconds,
                LastTransferThroughputBytesPerMillisecond,
                BestTransferThroughputBytesPerMillisecond,
                TransferSampleConcurrency);
    }

    public RootUrlMeasurement WithTransferThroughput(
        double transferThroughputBytesPerMillisecond, int transferSampleConcurrency)
    {
        // The best value carries over only while concurrency is unchanged. For example, best 200
        // at concurrency 2 followed by a sample of 80 at concurrency 4 resets the best to 80.
        var bestThroughput = transferSampleConcurrency == TransferSampleConcurrency
                ? SelectBestThroughput(transferThroughputBytesPerMillisecond)
                : transferThroughputBytesPerMillisecond;

        return new RootUrlMeasurement(
                State, ProbeElapsedMilliseconds,
                transferThroughputBytesPerMillisecond, bestThroughput,
                transferSampleConcurrency);
    }

    private double SelectBestThroughput(double transferThroughputBytesPerMillisecond)
    {
        // Keeps the larger of the stored best and the new sample, and takes the sample when no
        // best exists yet.
        return BestTransferThroughputBytesPerMillisecond is { } best
                && best > transferThroughputBytesPerMillisecond
            ? best
            : transferThroughputBytesPerMillisecond;
    }
}
