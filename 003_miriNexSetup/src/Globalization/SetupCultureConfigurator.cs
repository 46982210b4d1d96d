/*
 * Chooses the setup culture and applies it: with no requested name, silent mode prefers en-US and
 * falls back to the current culture, while interactive mode keeps the current culture; a requested
 * name that matches no known culture is replaced by en-US. The choice is stored in Strings.Culture
 * before the localization service applies its settings to the current thread.
 */
using System.Globalization;
using System.Linq;
using Core.Framework.Extension.Application;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup.Globalization
{
	public static class SetupCultureConfigurator
	{
		public const string EnglishCultureName = "en-US";

		public static void Configure(string cultureName, bool isSilentMode, ILocalizationService localizationService)
		{
			ISetupLogger classLogger = SetupLoggerFactory.GetClassLogger("SetupCultureConfigurator");
			classLogger.Info("Requested culture name: \"" + (cultureName ?? "<NULL>") + "\"");
			CultureInfo currentCulture;
			if (cultureName == null)
			{
				if (isSilentMode)
				{
					currentCulture = GetCultureByName(EnglishCultureName) ?? CultureInfo.CurrentCulture;
				}
				else
				{
					currentCulture = CultureInfo.CurrentCulture;
				}
			}
			else
			{
				currentCulture = GetCultureByName(cultureName);
				if (currentCulture == null)
				{
					// On this path a missing en-US is an error rather than a fall back to the
					// current culture.
					CultureInfo cultureInfo = GetCultureByName(EnglishCultureName) ?? throw new System.Exception("en-US culture not found.");
					classLogger.Warn("Requested culture not found. " + cultureInfo.Name + " will be used instead.", false);
					currentCulture = cultureInfo;
				}
			}
			Strings.Culture = currentCulture;
			localizationService.ApplySettingsToCurrentThread();
			classLogger.Info("Current culture set to: \"" + Strings.Culture.Name + "\"");
		}

		private static CultureInfo GetCultureByName(string cultureName)
		{
			// Searches all cultures the runtime knows and returns the first whose name matches
			// ignoring case, or null when none does.
			return CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault((CultureInfo culture) => string.Equals(culture.Name, cultureName, System.StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
