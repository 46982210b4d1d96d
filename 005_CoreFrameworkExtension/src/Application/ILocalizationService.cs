namespace Core.Framework.Extension.Application;

public interface ILocalizationService
{
    /// <summary>
    /// Sets the calling thread's culture and UI culture to the configured ones.
    /// </summary>
    void ApplySettingsToCurrentThread();
}
