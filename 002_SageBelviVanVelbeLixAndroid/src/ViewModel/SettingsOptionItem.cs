/*
 * Yields a new SettingsPage from each CreateNewPage call; its title is the catalog entry
 * Settings_label rather than a key ending in Title.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Settings;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class SettingsOptionItem : OptionItem
    {

        public override BasePage CreateNewPage()
        {
            return new SettingsPage();
        }

        public override string Title
        {
            get { return Catalog.GetString("Settings_label"); }
        }
    }
}
