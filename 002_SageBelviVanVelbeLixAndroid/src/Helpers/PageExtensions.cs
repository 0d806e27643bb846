using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    public static class PageExtensions
    {
        // The logo shown as the title icon of the navigation bar.
        public static string GetNavigationIconString(this Page page)
        {
            // Device.OnPlatform takes the iOS, Android and Windows values in that order. The page
            // argument is not used.
            return Device.OnPlatform(Catalog.GetString("BelviVanLogoHome_IOS"),
                Catalog.GetString("NavigationTitleIcon_Andr"),
                Catalog.GetString("NavigationTitleIcon_Win"));
        }
    }
}
