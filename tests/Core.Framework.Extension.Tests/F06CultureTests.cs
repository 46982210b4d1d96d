/*
 * Checks that LocalizationService applies its provider's culture to the thread it runs on, by
 * formatting a date and a number there.
 */
using System.Globalization;
using Core.Framework.Extension.Application;
using Core.Framework.Extension.Localization;

namespace Core.Framework.Extension.Tests;

[Collection("ProcessWide")]
public class F06CultureTests
{
    [Fact]
    public void LocalizationServiceAppliesTheProvidersCultureToTheCurrentThread()
    {
        var service = new LocalizationService(new CurrentCultureProvider());
        string formatted = null;
        CultureInfo uiCulture = null;
        // A thread of its own, so the test runner's thread keeps its culture.
        var thread = new Thread(() =>
        {
            service.ApplySettingsToCurrentThread();
            uiCulture = CultureInfo.CurrentUICulture;
            formatted = string.Format("{0} {1:N0} {0:F}", new DateTime(2024, 3, 5, 14, 7, 9, 123), 1234567);
        });
        thread.Start();
        thread.Join();

        // The expected text shows that culture: day first, the time with milliseconds for both {0}
        // and {0:F}, and a space as the thousands separator.
        Assert.Equal("05/03/2024 14:07:09.123 1 234 567 05/03/2024 14:07:09.123", formatted);
        Assert.Same(service.CurrentUiCulture, uiCulture);
    }
}
