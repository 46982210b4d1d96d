using System.Diagnostics;

namespace miriNex.Setup.Web;

/// <summary>
/// Provides a monotonic elapsed-time source based on <see cref="Stopwatch" />.
/// Use this instead of <see cref="System.DateTime.Now" /> for measuring elapsed
/// durations: wall-clock jumps (NTP correction, daylight saving transitions, etc.)
/// do not affect the measured value because <see cref="Stopwatch" /> uses the
/// high-resolution performance counter.
/// </summary>
public sealed class StopwatchElapsedTimeSource : IElapsedTimeSource
{
    /// <summary>
    /// Started on construction, so elapsed time counts from when this instance was created.
    /// </summary>
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

    /// <inheritdoc/>
    public long ElapsedMilliseconds => _stopwatch.ElapsedMilliseconds;
}
