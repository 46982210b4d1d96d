namespace Core.Framework.Extension.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// False for null and for the empty string.
        /// </summary>
        public static bool HasChars(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static string Format(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
