/*
 * Builds a new DeviceLocaleUtilities on each call, fed with the platform's IPreferences and
 * ILocale implementations from the Xamarin.Forms DependencyService.
 */
using Sage.BelviVan.VelbeLix.Support.DependencyService;

namespace Sage.BelviVan.VelbeLix.Support.Managers
{
    public static class DeviceDependentClassFactory
    {
        public static DeviceLocaleUtilities GetDeviceLocaleUtilities()
        {
            return new DeviceLocaleUtilities(Xamarin.Forms.DependencyService.Get<IPreferences>(), Xamarin.Forms.DependencyService.Get<ILocale>());
        }
    }
}
