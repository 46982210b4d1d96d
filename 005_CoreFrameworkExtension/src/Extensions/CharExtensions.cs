using System.IO;

namespace Core.Framework.Extension.Extensions
{
    public static class CharExtensions
    {
        /// <summary>
        /// Checks the char is a directory separator ('/' or '\\')
        /// </summary>
        /// <param name="c">Char to check</param>
        /// <returns>true if char is '/' or '\\'</returns>
        public static bool IsDirectorySeparator(
            this char c)
        {
            // The actual characters come from the platform's Path settings.
            return c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar;
        }

        public static bool IsAsciiLetter(
            this char c)
        {
            // Only English letters count; accented and other Unicode letters return false.
            return c is >= 'a' and <= 'z'
                or >= 'A' and <= 'Z';
        }

        public static bool IsAsciiDigit(
            this char c)
        {
            return c is >= '0' and <= '9';
        }
    }
}
