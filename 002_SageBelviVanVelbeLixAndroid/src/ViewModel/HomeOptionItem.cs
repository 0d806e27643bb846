/*
 * Supplies a new HomePage from each CreateNewPage call and a title read from the Vernacular
 * catalog under HomeTitle.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Home;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class HomeOptionItem : OptionItem
    {
        public override BasePage CreateNewPage()
        {
            return new HomePage();
        }
        
        public override string Title {
            get { return Catalog.GetString("HomeTitle"); }
        }
    }
}
