/*
 * Reads the device's country and language codes and applies a culture setting.
 */
namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    public interface ILocale
    {
        string GetCountryCode();
        string GetLanguageCode();
        void SetCulture();
    }
}
