/*
 * Exposes the current culture and current UI culture, together with short time and short date-time
 * format strings.
 */
using System.Globalization;

namespace Core.Framework.Extension.Localization
{
    public interface ICurrentCultureProvider
    {
        string ShortTimeFormat { get; }

        string ShortDateTimeFormat { get; }

        CultureInfo CurrentCulture { get; }

        CultureInfo CurrentUiCulture { get; }
    }
}
