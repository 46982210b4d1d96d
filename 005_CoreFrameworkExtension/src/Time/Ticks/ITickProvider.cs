namespace Core.Framework.Extension.Time.Ticks
{
    /// <summary>
    /// Milliseconds since the system started, as a 32-bit count that wraps about every 49.7 days.
    /// </summary>
    public interface IIntTickProvider
    {
        int MillisecondsCount { get; }
    }

    /// <summary>
    /// Milliseconds since the system started, as a 64-bit count that does not wrap.
    /// </summary>
    public interface ILongTickProvider
    {
        long MillisecondsCount { get; }
    }
}
