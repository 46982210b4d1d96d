namespace Core.Framework.Extension.Time
{
    /// <summary>
    /// Facts about the machine's time zone.
    /// </summary>
    public interface ITimeZoneInfoProvider
    {
        /// <summary>
        /// The standard name of the machine's local time zone.
        /// </summary>
        string LocalComputerTimeZone { get; }
    }
}
