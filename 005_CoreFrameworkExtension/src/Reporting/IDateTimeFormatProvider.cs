namespace Core.Framework.Extension.Reporting
{
    public interface IDateTimeFormatProvider
    {
        /// <summary>
        /// A custom DateTime format string.
        /// </summary>
        string Format { get; }
    }
}
