/*
 * Supplies one fixed culture, built from a copy of the invariant culture, because InvariantCulture
 * itself is read-only. Dates are day-first, and times include milliseconds. Numbers group digits
 * with a space, so 1234567 formatted with N0 becomes "1 234 567". CurrentCulture and
 * CurrentUiCulture return the same object.
 */
using System.Globalization;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Localization
{
    [Export(typeof(ICurrentCultureProvider))]
    public class CurrentCultureProvider : ICurrentCultureProvider
    {
        public CurrentCultureProvider()
        {
            ShortDateTimeFormat = "dd/MM/yyyy HH:mm:ss.fff";
            ShortTimeFormat = "HH:mm:ss.fff";
            var cultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Full date/time and long time patterns reuse the short forms, so every standard
            // pattern shows milliseconds.
            cultureInfo.DateTimeFormat.FullDateTimePattern = ShortDateTimeFormat;
            cultureInfo.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
            cultureInfo.DateTimeFormat.ShortTimePattern = ShortTimeFormat;
            cultureInfo.DateTimeFormat.LongDatePattern = "dd/MM/yyyy";
            cultureInfo.DateTimeFormat.LongTimePattern = ShortTimeFormat;
            cultureInfo.NumberFormat.NumberGroupSeparator = " ";
            CurrentCulture = cultureInfo;
            CurrentUiCulture = cultureInfo;
        }

        public string ShortTimeFormat { get; }

        public string ShortDateTimeFormat { get; }

        public CultureInfo CurrentCulture { get; }

        public CultureInfo CurrentUiCulture { get; }
    }
}
