/*
 * Configures the culture from a requested name through SetupCultureConfigurator. It then checks
 * which culture Strings ends up with and that the UI culture comes from the provider. The finally
 * block restores both process cultures and clears Strings.Culture, so later tests in the
 * ProcessWide collection see the earlier cultures.
 */
using System.Globalization;
using Core.Framework.Extension.Application;
using Core.Framework.Extension.Localization;
using miriNex.Setup.Globalization;

namespace miriNex.Setup.Tests;

[Collection("ProcessWide")]
public class U03CultureTests
{
    [Theory]
    [InlineData("de-DE", false, "de-DE")]
    [InlineData(null, true, "en-US")]
    [InlineData("xx-Nowhere", false, "en-US")]
    public void TheRequestedCultureIsChosenAndEnUsStandsInForNoneOrAnUnknownOne(string cultureName, bool isSilent, string chosen)
    {
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        var provider = new CurrentCultureProvider();
        try
        {
            // A null name in silent mode, or a name that matches no culture, must both end on
            // en-US.
            SetupCultureConfigurator.Configure(cultureName, isSilent, new LocalizationService(provider));

            Assert.Equal(chosen, Strings.Culture.Name);
            Assert.Same(provider.CurrentUiCulture, CultureInfo.CurrentUICulture);
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Strings.Culture) = (culture, uiCulture, null);
        }
    }
}
