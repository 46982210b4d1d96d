using System.Globalization;
using System.Threading;
using Core.Framework.Extension.Localization;

namespace Core.Framework.Extension.Application;

public class LocalizationService : ILocalizationService
{
    protected readonly ICurrentCultureProvider CurrentCultureProvider;
    /// <summary>
    /// Static, so it is shared by every instance and records the culture found by the first call.
    /// </summary>
    private static CultureInfo? _originalCulture;

    public LocalizationService(ICurrentCultureProvider currentCultureProvider)
    {
        CurrentCultureProvider = currentCultureProvider;
    }

    public virtual void ApplySettingsToCurrentThread()
    {
        // Captured before the overwrite, by the first call only, so a later call does not store the
        // culture that was already applied.
        _originalCulture ??= Thread.CurrentThread.CurrentCulture;
        // Only the calling thread is affected; other threads keep their own cultures.
        Thread.CurrentThread.CurrentCulture = CurrentCultureProvider.CurrentCulture;
        Thread.CurrentThread.CurrentUICulture = CurrentCultureProvider.CurrentUiCulture;
    }

    public CultureInfo? OriginalCulture => _originalCulture; 

    public string ShortTimeFormat => CurrentCultureProvider.ShortTimeFormat;

    public string ShortDateTimeFormat => CurrentCultureProvider.ShortDateTimeFormat;

    public CultureInfo CurrentUiCulture => CurrentCultureProvider.CurrentUiCulture;

    public CultureInfo CurrentCulture => CurrentCultureProvider.CurrentCulture;
}
